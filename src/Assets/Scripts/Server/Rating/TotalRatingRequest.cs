/*
 * Requests the "scores" rating table through the authorized XSF request path and groups the other
 * players it returns by point count. RunAsync builds a nested JSON parameter and passes it to the
 * base class, which posts it and validates the response envelope before calling OnXSFDataReady
 * with the answer node. That method fills a TotalRatingData and hands it to OnCompleted, which
 * clears IsBusy before raising Completed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.Rating
{
    internal class TotalRatingRequest : AuthorizedRequest
    {
        private const int DefaultRecordsCount = 20;

        private readonly int _recordsCount;

        public TotalRatingRequest(MonoBehaviour parentManager)
            : base("scores", parentManager)
        {
            _recordsCount = DefaultRecordsCount;
        }

        public event EventHandler<TotalRatingData> Completed;

        protected virtual void OnCompleted(TotalRatingData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var progressParam = new JSONObject();
            // The nested object {"friends":{"progress":20}} is sent as the "event" form field by
            // the one-argument base overload.
            progressParam.AddField("progress", _recordsCount);
            var jsonParam = new JSONObject();
            jsonParam.AddField("friends", progressParam);

            RunAsync(jsonParam);
        }


        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            // When "top" is missing or not an array, OnError runs and Completed is never raised.
            if (xsfData["top"] == null || xsfData["top"].type != JSONObject.Type.ARRAY)
            {
                OnError();
                LogError("Doesn't contains TOP");
                return;
            }

            var result = new TotalRatingData();

            foreach (var top in xsfData["top"].list)
            {
                var uid = top["uid"].str;
                var fullName = top["name"].str;
                // The current user's own entry is skipped, so only other players are grouped.
                if (uid == ServerTools.Instance.User.Id) continue;
                var perfectLevels = (int)top["points"].n;
                // Point counts are capped at LevelsCount - 1, so with 10 levels a value of 12
                // lands in bucket 9.
                if (perfectLevels >= ConstLevel.LevelsCount) perfectLevels = ConstLevel.LevelsCount - 1;
                // Buckets are created on first use, and players with equal points share one list
                // in the order the server sent them.
                if (!result.Rating.ContainsKey(perfectLevels)) result.Rating.Add(perfectLevels, new List<RatingData>());
                result.Rating[perfectLevels].Add(new RatingData(uid, fullName));
            }

            OnCompleted(result);
        }
    }
}
