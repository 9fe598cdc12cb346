namespace Assets.Scripts.Shared
{
    /// <summary>
    /// A grid position that may lie between cells, used by texts and effects that move freely. Like
    /// Point it compares by value, and coordinates are compared exactly.
    /// </summary>
    public class FloatPoint
    {
        public FloatPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// (-1, -1), the float counterpart of Point.Default; each read gives a new point.
        /// </summary>
        public static FloatPoint Default
        {
            get { return new FloatPoint(-1f, -1f); }
        }

        public float X { get; set; }

        public float Y { get; set; }

        public override bool Equals(object obj)
        {
            return this == (obj as FloatPoint);
        }

        public override int GetHashCode()
        {
            return (X.GetHashCode() * 397) ^ Y.GetHashCode();
        }

        public static bool operator ==(FloatPoint a, FloatPoint b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(FloatPoint a, FloatPoint b)
        {
            return !(a == b);
        }
    }
}
