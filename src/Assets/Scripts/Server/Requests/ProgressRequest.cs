/*
 * Builds a JSON array of {level, score, stars} objects from the given levels, posts it as
 * "levels", and reads the reply's "levels" array back into a ProgressRequestData keyed by level
 * number. Completed receives that result; a reply without a levels array goes to OnError. The
 * levels are read only when RunAsync runs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Progress.Levels;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    /// <summary>
    /// Every finished level the server keeps for the user, by level number.
    /// </summary>
    internal class ProgressRequestData : EventArgs
    {
        public ProgressRequestData()
        {
            // A SortedDictionary iterates in ascending level number, so a merge that stops at the
            // first level past the highest opened level skips none below it.
            Levels = new SortedDictionary<int, LevelProgress>();
        }

        public SortedDictionary<int, LevelProgress> Levels { get; private set; }
    }

    /// <summary>
    /// Sends the finished levels to the "progress" endpoint, which keeps the best score and stars of
    /// each level, and answers with all the levels it keeps.
    /// </summary>
    internal class ProgressRequest : AuthorizedRequest
    {
        private const string JsonLevels = "levels";
        private const string JsonLevel = "level";
        private const string JsonScore = "score";
        private const string JsonStars = "stars";

        /// <summary>
        /// This is the caller's dictionary, kept by reference, so changes made before RunAsync are
        /// included in what is sent.
        /// </summary>
        private readonly Dictionary<int, LevelProgress> _levels;

        public ProgressRequest(Dictionary<int, LevelProgress> levels, MonoBehaviour parentManager)
            : base("progress", parentManager)
        {
            _levels = levels;
        }

        public event EventHandler<ProgressRequestData> Completed;

        protected virtual void OnCompleted(ProgressRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var levels = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var pair in _levels)
            {
                var level = new JSONObject();
                level.AddField(JsonLevel, pair.Key);
                level.AddField(JsonScore, pair.Value.Score);
                level.AddField(JsonStars, pair.Value.Stars);
                levels.list.Add(level);
            }
            var jsonParam = new JSONObject();
            jsonParam.AddField(JsonLevels, levels);

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            if (xsfData[JsonLevels] == null || xsfData[JsonLevels].type != JSONObject.Type.ARRAY)
            {
                OnError();
                LogError("Doesn't contains levels");
                return;
            }

            var result = new ProgressRequestData();
            foreach (var level in xsfData[JsonLevels].list)
            {
                // Assigning through the indexer means a level that appears twice in the reply
                // keeps its last entry; each cast to int drops any fraction.
                result.Levels[(int)level[JsonLevel].n] = new LevelProgress((int)level[JsonScore].n, (int)level[JsonStars].n);
            }
            OnCompleted(result);
        }
    }
}
