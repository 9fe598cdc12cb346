/*
 * Adapts a Unity TextMesh to the text interface. Setting Text writes it to the mesh and then
 * re-reads the renderer's bounds, so TextBounds matches the latest text. Color passes straight
 * through to the mesh. Size, Height and Weidth are plain stored values that do not touch the mesh.
 */
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Strategy.Classes.Textable
{
    public class Textable : ITextable
    {
        TextMesh _textMesh;
        string _text;
        /// <summary>
        /// Cached at the last Text assignment; it stays at its default until Text is first set.
        /// </summary>
        Bounds _textBounds;

        public Textable(TextMesh textMesh)
        {
            _textMesh = textMesh;
        }

        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value;
                _textMesh.text = _text;
                _textBounds = _textMesh.GetComponent<Renderer>().bounds;
            }
        }

        public Color Color
        {
            get
            {
                return _textMesh.color;
            }

            set
            {
                _textMesh.color = value;
            }
        }

        public Bounds TextBounds
        {
            get
            {
                return _textBounds;
            }
        }

        public int Size
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public int Weidth
        {
            get;
            set;
        }
    }
}
