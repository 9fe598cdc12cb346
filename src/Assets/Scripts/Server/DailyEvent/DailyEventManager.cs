using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameData;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.DailyEvent
{
    /// <summary>
    /// The daily event the server runs, if any, and the player's progress in it. The event and the
    /// levels won are kept between launches and sent to the server as each level is won.
    /// </summary>
    public class DailyEventManager : UnitySingleton<DailyEventManager>
    {
        #region Fields

        private const string StorageKey = "daily_event";

        /// <summary>
        /// The event as the server sent it, kept to be stored again.
        /// </summary>
        private JSONObject _eventData;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the event or the progress in it changed.
        /// </summary>
        public event Action Updated;

        #endregion

        #region Properties

        /// <summary>
        /// The last event the server sent; null when there is none.
        /// </summary>
        public DailyEvent DailyEvent { get; private set; }

        /// <summary>
        /// An event is known and running now.
        /// </summary>
        public bool DailyEventAvailable
        {
            get { return DailyEvent != null && DailyEvent.ActiveTime.Contains(DateTime.Now); }
        }

        /// <summary>
        /// Every level of the event is won.
        /// </summary>
        public bool IsDailyEventCompleted
        {
            get { return DailyEvent != null && DailyEvent.Levels.All(level => level.IsFinished.Value); }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Takes up the event and progress stored by the last launch.
        /// </summary>
        public void Initialize()
        {
            var stored = PlayerPrefs.GetString(StorageKey, string.Empty);
            Apply(stored.Length > 0 ? new JSONObject(stored) : null);
        }

        /// <summary>
        /// Asks the server for the running event and the progress it keeps.
        /// </summary>
        public void CheckState()
        {
            var request = new DailyEventRequest(this);
            request.Completed += DailyEventRequest_Completed;
            request.RunAsync();
        }

        /// <summary>
        /// A level can be played for the event while the event runs, the player has opened it and
        /// it is not won yet.
        /// </summary>
        public bool IsDailyEventLevelAvailable(int levelNumber)
        {
            if (!DailyEventAvailable)
            {
                return false;
            }
            var level = DailyEvent.GetLevel(levelNumber);
            return level != null && level.IsAvailable && !level.IsFinished.Value;
        }

        /// <summary>
        /// A win of an event level marks it won, stores that and sends it to the server; anything
        /// else changes nothing.
        /// </summary>
        public void UpdateLevelProgress(int levelNumber, LevelResult levelResult)
        {
            if (!DailyEventAvailable || !levelResult.IsWin)
            {
                return;
            }
            var level = DailyEvent.GetLevel(levelNumber);
            if (level == null || level.IsFinished.Value)
            {
                return;
            }

            level.IsFinished = true;
            Save();
            new DailyEventRequest(DailyEvent.Id, FinishedLevels(), this).RunAsync();
            OnUpdated();
        }

        /// <summary>
        /// The rewards for winning every level, as a list of its own.
        /// </summary>
        public List<UserReward> GetDailyEventRewards()
        {
            return new List<UserReward>(DailyEvent.Rewards);
        }

        /// <summary>
        /// Forgets the event and the progress in it; with isNeedCheckState the server is asked for
        /// the event again.
        /// </summary>
        public void ClearDailyEvent(bool isNeedCheckState)
        {
            Apply(null);
            PlayerPrefs.DeleteKey(StorageKey);
            PlayerPrefs.Save();
            OnUpdated();

            if (isNeedCheckState)
            {
                CheckState();
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Reads an answer of the server (or the stored copy of one). The levels already won here
        /// in the same event stay won.
        /// </summary>
        private void Apply(JSONObject data)
        {
            var previous = DailyEvent;
            if (data == null || data[DailyEventRequest.JsonEvent] == null || data[DailyEventRequest.JsonEvent].type != JSONObject.Type.OBJECT)
            {
                DailyEvent = null;
                _eventData = null;
                return;
            }

            _eventData = data[DailyEventRequest.JsonEvent];
            DailyEvent = new DailyEvent(_eventData);

            var finished = new List<int>();
            if (data[DailyEventRequest.JsonEventId] != null && data[DailyEventRequest.JsonEventId].str == DailyEvent.Id && data[DailyEventRequest.JsonFinished] != null)
            {
                finished.AddRange(data[DailyEventRequest.JsonFinished].list.Select(level => (int)level[DailyEventRequest.JsonLevel].n));
            }
            if (previous != null && previous.Id == DailyEvent.Id)
            {
                finished.AddRange(previous.Levels.Where(level => level.IsFinished.Value).Select(level => level.LevelNumber));
            }
            foreach (var levelNumber in finished)
            {
                var level = DailyEvent.GetLevel(levelNumber);
                if (level != null)
                {
                    level.IsFinished = true;
                }
            }
        }

        private List<int> FinishedLevels()
        {
            return DailyEvent.Levels.Where(level => level.IsFinished.Value).Select(level => level.LevelNumber).ToList();
        }

        /// <summary>
        /// Stores the event with the progress, in the shape of the server's answer.
        /// </summary>
        private void Save()
        {
            var data = new JSONObject();
            data.AddField(DailyEventRequest.JsonEvent, _eventData);
            data.AddField(DailyEventRequest.JsonEventId, DailyEvent.Id);
            data.AddField(DailyEventRequest.JsonFinished, DailyEventRequest.LevelsToJSON(FinishedLevels()));
            PlayerPrefs.SetString(StorageKey, data.ToString());
            PlayerPrefs.Save();
        }

        private void OnUpdated()
        {
            var handler = Updated;
            if (handler != null) handler();
        }

        #endregion

        #region Event handlers

        private void DailyEventRequest_Completed(object sender, DailyEventRequestData e)
        {
            Apply(e.Data);
            if (DailyEvent != null)
            {
                Save();
            }
            else
            {
                PlayerPrefs.DeleteKey(StorageKey);
                PlayerPrefs.Save();
            }
            OnUpdated();
        }

        #endregion
    }
}
