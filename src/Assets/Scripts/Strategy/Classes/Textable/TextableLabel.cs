/*
 * Adapts a UILabel to the text interface, forwarding text, color, font size, height and width
 * straight to the label. The constructor makes the label fully opaque. Setting Text also stores
 * TextBounds from the label's local center and size, so the bounds are in the label's local space.
 * They stay at their default until Text is first set.
 */
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Strategy.Classes.Textable
{
    class TextableLabel : ITextable
    {
        /// <summary>
        /// Readonly, so one instance stays bound to the label it was built with.
        /// </summary>
        readonly UILabel _label;

        public TextableLabel(UILabel label)
        {
            _label = label;
            _label.alpha = 1f;
        }

        public string Text
        {
            get
            {
                return _label.text;
            }

            set
            {
                _label.text = value;
                TextBounds = new Bounds(_label.localCenter, _label.localSize);
            }
        }

        public Color Color
        {
            get
            {
                return _label.color;
            }

            set
            {
                _label.color = value;
            }
        }

        public Bounds TextBounds
        {
            get;
            private set;
        }

        public int Size
        {
            get
            {
                return _label.fontSize;
            }

            set
            {
                _label.fontSize = value;
            }
        }

        public int Height
        {
            get
            {
                return _label.height;
            }

            set
            {
                _label.height = value;
            }
        }

        public int Weidth
        {
            get
            {
                return _label.width;
            }

            set
            {
                _label.width = value;
            }
        }
    }
}
