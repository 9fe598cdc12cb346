using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Server.Levels
{
    /// <summary>
    /// The levels changed on the server since the version asked about: the address of each level's
    /// file by level number, and the version they make up.
    /// </summary>
    internal class LevelsRequestData : EventArgs
    {
        public LevelsRequestData(int version)
        {
            Version = version;
            Levels = new Dictionary<int, string>();
        }

        public int Version { get; private set; }

        public Dictionary<int, string> Levels { get; private set; }
    }

    /// <summary>
    /// Asks the "levels" endpoint for the levels changed since the given version.
    /// </summary>
    internal class LevelsRequest : Requests.AuthorizedRequest
    {
        private const string JsonVersion = "version";
        private const string JsonLevels = "levels";
        private const string JsonNumber = "number";
        private const string JsonUrl = "url";

        private readonly int _version;

        public LevelsRequest(int version, MonoBehaviour parentManager)
            : base("levels", parentManager)
        {
            _version = version;
        }

        public event EventHandler<LevelsRequestData> Completed;

        protected virtual void OnCompleted(LevelsRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject();
            jsonParam.AddField(JsonVersion, _version);

            RunAsync(jsonParam);
        }

        /// <summary>
        /// An answer without a newer version has nothing to download.
        /// </summary>
        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            if (xsfData[JsonVersion] == null || (int)xsfData[JsonVersion].n <= _version || xsfData[JsonLevels] == null)
            {
                OnCompleted(new LevelsRequestData(_version));
                return;
            }

            var result = new LevelsRequestData((int)xsfData[JsonVersion].n);
            foreach (var level in xsfData[JsonLevels].list)
            {
                result.Levels[(int)level[JsonNumber].n] = level[JsonUrl].str;
            }
            OnCompleted(result);
        }
    }
}
