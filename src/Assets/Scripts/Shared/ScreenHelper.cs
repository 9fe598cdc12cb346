using System;
using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Screen size against the 750 x 1334 reference layout the UI was drawn for. The values are
    /// read once, in Initialize, which Bootstraper calls at start; before that they are those of
    /// the reference layout.
    /// </summary>
    public static class ScreenHelper
    {
        #region Fields

        private const float ReferenceWidth = 750f;
        private const float ReferenceHeight = 1334f;

        private static float _width = ReferenceWidth;
        private static float _scaleX = 1f;
        private static float _minScale = 1f;

        #endregion

        #region Properties

        /// <summary>
        /// Screen width in pixels.
        /// </summary>
        public static float Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Screen width over the reference width: reference-layout pixels times ScaleX give screen
        /// pixels. A 1500 px wide screen gives 2.
        /// </summary>
        public static float ScaleX
        {
            get { return _scaleX; }
        }

        /// <summary>
        /// The smaller of the width and height scales. It is below ScaleX on screens wider than
        /// the reference shape, so MinScale / ScaleX shrinks content to fit the height.
        /// </summary>
        public static float MinScale
        {
            get { return _minScale; }
        }

        #endregion

        #region Init

        public static void Initialize()
        {
            _width = Screen.width;
            _scaleX = Screen.width / ReferenceWidth;
            float scaleY = Screen.height / ReferenceHeight;
            _minScale = Math.Min(_scaleX, scaleY);
        }

        #endregion
    }
}
