using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PlatformServices.AnalyticEvents
{
    /// <summary>
    /// Base of the MD events. Each event sets its Type and fields, calls FormJsonParametersList, then
    /// appends one FormJsonParameter per field; the list is the event's JSON form, printed by
    /// ToString.
    /// </summary>
    public abstract class ConcreteEvent : AppEvent
    {
        protected List<JSONObject> jsonParametersList;

        /// <summary>
        /// Starts the JSON list with the parameters that every event carries: the device id.
        /// </summary>
        protected void FormJsonParametersList()
        {
            jsonParametersList = new List<JSONObject>();
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDDeviceId, SystemInfo.deviceUniqueIdentifier));
        }

        protected JSONObject FormJsonParameter(string key, int value)
        {
            JSONObject parameter = new JSONObject(JSONObject.Type.OBJECT);
            parameter.AddField(key, value);
            return parameter;
        }

        protected JSONObject FormJsonParameter(string key, float value)
        {
            JSONObject parameter = new JSONObject(JSONObject.Type.OBJECT);
            parameter.AddField(key, value);
            return parameter;
        }

        /// <summary>
        /// A null value is sent as JSON null.
        /// </summary>
        protected JSONObject FormJsonParameter(string key, string value)
        {
            JSONObject parameter = new JSONObject(JSONObject.Type.OBJECT);
            parameter.AddField(key, value);
            return parameter;
        }

        /// <summary>
        /// A list (such as the chosen boosts) is sent as its items joined with commas.
        /// </summary>
        protected JSONObject FormJsonParameter(string key, IEnumerable values)
        {
            List<string> items = new List<string>();
            foreach (object value in values)
            {
                items.Add(value.ToString());
            }
            return FormJsonParameter(key, string.Join(",", items.ToArray()));
        }

        /// <summary>
        /// The event as JSON: its type and the parameter list, e.g.
        /// {"event":"StoreOpenEvent","parameters":[{"deviceId":"..."},{"level_number":5}]}.
        /// </summary>
        public override string ToString()
        {
            JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
            result.AddField("event", Type.ToString());
            result.AddField("parameters", new JSONObject(jsonParametersList.ToArray()));
            return result.ToString();
        }
    }
}
