using System.Collections.Generic;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Compares points by their coordinates, for sets and dictionaries keyed by Point.
    /// </summary>
    public class ComparerPoint : IEqualityComparer<Point>
    {
        public bool Equals(Point first, Point second)
        {
            return first == second;
        }

        public int GetHashCode(Point point)
        {
            return ReferenceEquals(point, null) ? 0 : point.GetHashCode();
        }
    }
}
