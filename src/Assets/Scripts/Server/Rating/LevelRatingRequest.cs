using System;
using Assets.Scripts.Server.Requests;

namespace Assets.Scripts.Server.Rating
{
    /// <summary>
    /// Asks the "scores" endpoint for the other players' scores on one level. The result is kept in
    /// RatingCache, which also runs the request, so a popup closing meanwhile does not lose it.
    /// </summary>
    internal class LevelRatingRequest : AuthorizedRequest
    {
        private readonly int _levelNumber;

        public LevelRatingRequest(int levelNumber)
            : base("scores", RatingCache.Instance)
        {
            _levelNumber = levelNumber;
        }

        public event EventHandler<LevelRatingData> Completed;

        protected virtual void OnCompleted(LevelRatingData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var levelParam = new JSONObject();
            levelParam.AddField("level", _levelNumber);
            var jsonParam = new JSONObject();
            jsonParam.AddField("friends", levelParam);

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            if (xsfData["top"] == null || xsfData["top"].type != JSONObject.Type.ARRAY)
            {
                OnError();
                LogError("Doesn't contains TOP");
                return;
            }

            var result = new LevelRatingData(_levelNumber);
            foreach (var top in xsfData["top"].list)
            {
                var uid = top["uid"].str;
                // The signed-in player's own row is added by the screens from the local progress.
                if (uid == ServerTools.Instance.User.Id) continue;
                result.Rating.Add(new RatingData(uid, top["name"].str, (int)top["points"].n));
            }

            RatingCache.Instance.LevelsRating[_levelNumber] = result.Rating;
            OnCompleted(result);
        }
    }
}
