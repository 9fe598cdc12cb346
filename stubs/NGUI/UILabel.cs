// Stand-in for NGUI's UILabel: a widget that keeps its text, font, font size and alignment. The
// public string property `text` is what the host's `screen` command prints. Nothing is drawn;
// printedSize is an estimate from the text (half the font size a character, the font size a line).
using System;
using System.Linq;
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] private string _text = string.Empty;
    [SerializeField] private UnityEngine.Object _font;
    [SerializeField] private int _fontSize = 16;
    [SerializeField] private NGUIText.Alignment _alignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    /// <summary>
    /// The label's dynamic font, or null when its font is not a Font.
    /// </summary>
    public Font trueTypeFont
    {
        get { return _font as Font; }
        set { _font = value; }
    }

    /// <summary>
    /// The label's font, whatever kind it is.
    /// </summary>
    public UnityEngine.Object ambigiousFont
    {
        get { return _font; }
        set { _font = value; }
    }

    public int fontSize
    {
        get { return _fontSize; }
        set { _fontSize = Math.Max(0, value); }
    }

    public NGUIText.Alignment alignment
    {
        get { return _alignment; }
        set { _alignment = value; }
    }

    /// <summary>
    /// The size the text takes when printed: the longest line at half the font size a character,
    /// by the number of lines at the font size each.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(_text))
            {
                return Vector2.zero;
            }
            string[] lines = _text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * _fontSize * 0.5f, lines.Length * _fontSize);
        }
    }

    /// <summary>
    /// Widgets have a pixel width and height instead of a relative scale, which stays one.
    /// </summary>
    public Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
}
