// Stand-in for NGUI's NGUIMath: the bounds of the active widgets under a transform, from each
// widget's rectangle (width by height, centred on its transform). No widget gives empty bounds
// at the origin.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// The bounds in world space of the widgets under the transform, the transform's own among them.
    /// </summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        var points = new List<Vector3>();
        foreach (UIWidget widget in Widgets(trans))
        {
            points.AddRange(widget.WorldCorners());
        }
        return Enclose(points);
    }

    /// <summary>
    /// The bounds of the widgets under content, in the local space of relativeTo.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        var points = new List<Vector3>();
        foreach (UIWidget widget in Widgets(content))
        {
            foreach (Vector3 corner in widget.WorldCorners())
            {
                points.Add(relativeTo.InverseTransformPoint(corner));
            }
        }
        return Enclose(points);
    }

    private static IEnumerable<UIWidget> Widgets(Transform trans)
    {
        if (trans == null)
        {
            yield break;
        }
        foreach (UIWidget widget in trans.GetComponentsInChildren<UIWidget>())
        {
            if (widget.enabled)
            {
                yield return widget;
            }
        }
    }

    private static Bounds Enclose(List<Vector3> points)
    {
        if (points.Count == 0)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Vector3 min = points[0];
        Vector3 max = points[0];
        foreach (Vector3 p in points)
        {
            min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
            max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
