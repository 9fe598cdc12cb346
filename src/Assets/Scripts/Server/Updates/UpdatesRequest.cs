using System;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.Updates
{
    /// <summary>
    /// The newest version of the game in the store, and whether this version must update to it.
    /// </summary>
    internal class UpdatesRequestData : EventArgs
    {
        public UpdatesRequestData(string version, bool isCritical)
        {
            Version = version;
            IsCritical = isCritical;
        }

        /// <summary>
        /// Null when the server names no version.
        /// </summary>
        public string Version { get; private set; }

        public bool IsCritical { get; private set; }
    }

    /// <summary>
    /// Tells the "updates" endpoint this game's version and asks for the newest one.
    /// </summary>
    internal class UpdatesRequest : AuthorizedRequest
    {
        private const string JsonAppVersion = "app_version";
        private const string JsonVersion = "version";
        private const string JsonCritical = "critical";

        private readonly string _appVersion;

        public UpdatesRequest(string appVersion, MonoBehaviour parentManager)
            : base("updates", parentManager)
        {
            _appVersion = appVersion;
        }

        public event EventHandler<UpdatesRequestData> Completed;

        protected virtual void OnCompleted(UpdatesRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject();
            jsonParam.AddField(JsonAppVersion, _appVersion);

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            var version = xsfData[JsonVersion] != null ? xsfData[JsonVersion].str : null;
            var isCritical = xsfData[JsonCritical] != null && xsfData[JsonCritical].b;
            OnCompleted(new UpdatesRequestData(version, isCritical));
        }
    }
}
