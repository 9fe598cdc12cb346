// Stand-in for NGUI's UIWidget: the base of labels, sprites and textures. It keeps what a widget
// shows (colour, alpha), its size in pixels and its draw depth; nothing is drawn. The widget is
// centred on its transform, so its local rectangle runs from -size/2 to +size/2.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;
    [SerializeField] private int _depth;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    /// <summary>
    /// The alpha of the widget's colour.
    /// </summary>
    public float alpha
    {
        get { return _color.a; }
        set { _color = new Color(_color.r, _color.g, _color.b, Mathf.Clamp01(value)); }
    }

    public int width
    {
        get { return _width; }
        set { _width = Mathf.Max(0, value); }
    }

    public int height
    {
        get { return _height; }
        set { _height = Mathf.Max(0, value); }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    /// <summary>
    /// The widget's size in its own local space.
    /// </summary>
    public Vector3 localSize { get { return new Vector3(_width, _height, 0f); } }

    /// <summary>
    /// The centre of the widget's rectangle in its own local space: the widget is centred on its
    /// transform.
    /// </summary>
    public Vector3 localCenter { get { return Vector3.zero; } }

    /// <summary>
    /// The four corners of the widget's rectangle in world space: bottom-left, top-left,
    /// top-right, bottom-right.
    /// </summary>
    internal Vector3[] WorldCorners()
    {
        float x = _width * 0.5f;
        float y = _height * 0.5f;
        return new[]
        {
            transform.TransformPoint(new Vector3(-x, -y, 0f)),
            transform.TransformPoint(new Vector3(-x, y, 0f)),
            transform.TransformPoint(new Vector3(x, y, 0f)),
            transform.TransformPoint(new Vector3(x, -y, 0f))
        };
    }
}
