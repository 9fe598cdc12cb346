/*
 * Posts this device's unique identifier as "device_id" and passes the id from the reply to the
 * Completed handlers; a reply without one goes to OnError instead. RunAsync builds the request
 * body, and OnXSFDataReady receives the reply's data.
 */
using System;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    /// <summary>
    /// Registers this device on the "device" endpoint; the answer's device id is the id that the
    /// player is known by while not signed in.
    /// </summary>
    internal class DeviceIdRequest : AuthorizedRequest
    {
        private const string JsonDeviceId = "device_id";

        public DeviceIdRequest(MonoBehaviour parentManager)
            : base("device", parentManager)
        {
        }

        public event EventHandler<EventArgsGeneric<string>> Completed;

        protected virtual void OnCompleted(EventArgsGeneric<string> e)
        {
            // IsBusy is cleared before the handlers run, so a Completed handler can start the
            // request again.
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject();
            jsonParam.AddField(JsonDeviceId, SystemInfo.deviceUniqueIdentifier);

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            // A missing field and an empty string both count as no id, so Completed never carries
            // an empty id.
            if (xsfData[JsonDeviceId] == null || string.IsNullOrEmpty(xsfData[JsonDeviceId].str))
            {
                OnError();
                LogError("Doesn't contains device id");
                return;
            }

            OnCompleted(new EventArgsGeneric<string> { SomeObject = xsfData[JsonDeviceId].str });
        }
    }
}
