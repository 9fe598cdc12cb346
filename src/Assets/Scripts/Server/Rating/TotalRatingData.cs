using System;
using System.Collections.Generic;

namespace Assets.Scripts.Server.Rating
{
    /// <summary>
    /// Other players by the level they have reached, the key of their list.
    /// </summary>
    public class TotalRatingData : EventArgs
    {
        public TotalRatingData()
        {
            Rating = new Dictionary<int, List<RatingData>>();
        }

        public Dictionary<int, List<RatingData>> Rating { get; private set; }
    }
}
