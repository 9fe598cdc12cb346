// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth by cellHeight, in sibling
// order. Horizontal fills a row left to right (x grows), Vertical a column top to bottom (y
// falls); maxPerLine (0: no limit) starts a new row or column. The first cell sits on the grid's
// origin. Reposition lays the children out, and Start does once.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    private void Start()
    {
        Reposition();
    }

    /// <summary>
    /// The children that the grid lays out, in sibling order: the active ones only if
    /// hideInactive is set.
    /// </summary>
    public List<Transform> GetChildList()
    {
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        return children;
    }

    /// <summary>
    /// Puts the object under the grid and lays the grid out again.
    /// </summary>
    public void AddChild(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        trans.parent = transform;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> children = GetChildList();
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int column = arrangement == Arrangement.Horizontal ? along : line;
            int row = arrangement == Arrangement.Horizontal ? line : along;
            Transform child = children[i];
            child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
        }
    }
}
