/*
 * Holds one level's scores from other players as event data; LevelRatingRequest fills it and skips
 * the signed-in player's own row.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Server.Rating
{
    /// <summary>
    /// Other players' scores on one level.
    /// </summary>
    internal class LevelRatingData : EventArgs
    {
        public LevelRatingData(int levelNumber)
        {
            LevelNumber = levelNumber;
            // Starts empty, so a level without other players gives an empty list.
            Rating = new List<RatingData>();
        }

        public int LevelNumber { get; private set; }

        public List<RatingData> Rating { get; private set; }
    }
}
