using System;
using System.Collections.Generic;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.DailyEvent
{
    /// <summary>
    /// The answer of the "dailyevent" endpoint as it came.
    /// </summary>
    internal class DailyEventRequestData : EventArgs
    {
        public DailyEventRequestData(JSONObject data)
        {
            Data = data;
        }

        public JSONObject Data { get; private set; }
    }

    /// <summary>
    /// The "dailyevent" endpoint answers with the running event ("event"), if any, and the levels
    /// the player has won in it ("event_id", "finished": [{"level":n}, ...]). Posting an event id
    /// and levels stores them.
    /// </summary>
    internal class DailyEventRequest : AuthorizedRequest
    {
        public const string JsonEvent = "event";
        public const string JsonEventId = "event_id";
        public const string JsonFinished = "finished";
        public const string JsonLevel = "level";

        private readonly string _eventId;
        private readonly IEnumerable<int> _finishedLevels;

        /// <summary>
        /// Reads the event and the progress.
        /// </summary>
        public DailyEventRequest(MonoBehaviour parentManager)
            : this(null, null, parentManager)
        {
        }

        /// <summary>
        /// Stores the levels won in the event.
        /// </summary>
        public DailyEventRequest(string eventId, IEnumerable<int> finishedLevels, MonoBehaviour parentManager)
            : base("dailyevent", parentManager)
        {
            _eventId = eventId;
            _finishedLevels = finishedLevels;
        }

        public event EventHandler<DailyEventRequestData> Completed;

        protected virtual void OnCompleted(DailyEventRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject(JSONObject.Type.OBJECT);
            if (_eventId != null)
            {
                jsonParam.AddField(JsonEventId, _eventId);
                jsonParam.AddField(JsonFinished, LevelsToJSON(_finishedLevels));
            }

            RunAsync(jsonParam);
        }

        /// <summary>
        /// [{"level":n}, ...]
        /// </summary>
        public static JSONObject LevelsToJSON(IEnumerable<int> levelNumbers)
        {
            var levels = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var levelNumber in levelNumbers)
            {
                var level = new JSONObject();
                level.AddField(JsonLevel, levelNumber);
                levels.list.Add(level);
            }
            return levels;
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            OnCompleted(new DailyEventRequestData(xsfData));
        }
    }
}
