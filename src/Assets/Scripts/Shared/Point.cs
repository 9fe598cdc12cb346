namespace Assets.Scripts.Shared
{
    /// <summary>
    /// A grid cell position: X is the column, Y the row. Points compare by value: two points are
    /// equal when both coordinates are, so a list finds a new Point with the same X and Y.
    /// </summary>
    public class Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// (-1, -1), left of and below the grid, so no cell holds it. Objects get it while they are
        /// added to storage, before their real position is set. Each read gives a new point, so a
        /// holder that changes its copy changes no other.
        /// </summary>
        public static Point Default
        {
            get { return new Point(-1, -1); }
        }

        public int X { get; set; }

        public int Y { get; set; }

        public override bool Equals(object obj)
        {
            return this == (obj as Point);
        }

        public override int GetHashCode()
        {
            return (X * 397) ^ Y;
        }

        public static bool operator ==(Point a, Point b)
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

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }
    }
}
