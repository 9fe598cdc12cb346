using System;
using System.Collections.Generic;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.Rating
{
    /// <summary>
    /// The last ratings downloaded: the total one (where the other players have got to) and each
    /// level's. Both are forgotten when the player signs out.
    /// </summary>
    public class RatingCache : UnitySingleton<RatingCache>
    {
        #region Fields

        private TotalRatingRequest _totalRatingRequest;

        #endregion

        #region Events

        public event Action<TotalRatingData> TotalRatingUpdated;

        #endregion

        #region Properties

        /// <summary>
        /// Other players by the level they have reached; empty until downloaded.
        /// </summary>
        public Dictionary<int, List<RatingData>> TotalRating { get; private set; }

        /// <summary>
        /// Other players' scores by level number, for the levels whose rating was downloaded.
        /// </summary>
        public Dictionary<int, List<RatingData>> LevelsRating { get; private set; }

        #endregion

        #region Unity

        protected override void LateAwake()
        {
            TotalRating = new Dictionary<int, List<RatingData>>();
            LevelsRating = new Dictionary<int, List<RatingData>>();
        }

        #endregion

        #region Public functions

        public void Initialize()
        {
            ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
        }

        /// <summary>
        /// Does nothing while a download is running.
        /// </summary>
        public void DownloadTotalRating()
        {
            if (_totalRatingRequest != null && _totalRatingRequest.IsBusy)
            {
                return;
            }
            _totalRatingRequest = new TotalRatingRequest(this);
            _totalRatingRequest.Completed += TotalRatingRequest_Completed;
            _totalRatingRequest.RunAsync();
        }

        /// <summary>
        /// Null when the level's rating was not downloaded.
        /// </summary>
        public List<RatingData> GetLevelRating(int levelNumber)
        {
            List<RatingData> rating;
            return LevelsRating.TryGetValue(levelNumber, out rating) ? rating : null;
        }

        #endregion

        #region Event handlers

        private void TotalRatingRequest_Completed(object sender, TotalRatingData e)
        {
            TotalRating = e.Rating;
            var handler = TotalRatingUpdated;
            if (handler != null) handler(e);
        }

        private void ServerTools_LoginStateChanged()
        {
            if (ServerTools.Instance.IsLogged)
            {
                DownloadTotalRating();
            }
            else
            {
                TotalRating = new Dictionary<int, List<RatingData>>();
                LevelsRating = new Dictionary<int, List<RatingData>>();
            }
        }

        #endregion
    }
}
