using System;
using System.Globalization;
using Assets.Scripts.Interfaces;

namespace Assets.Scripts.Server.Store.Discounts
{
    /// <summary>
    /// A span of local time from StartTime to EndTime, as an offer or a sale runs. Stored as JSON
    /// {"start":"...","end":"..."} with round-trip date texts.
    /// </summary>
    public class TimeInterval : IJSONSupported
    {
        private const string JsonStringStart = "start";
        private const string JsonStringEnd = "end";

        public TimeInterval(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public TimeInterval(JSONObject data)
        {
            InitFromJSON(data);
        }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        /// <summary>
        /// True while the interval runs now.
        /// </summary>
        public bool IsActual
        {
            get { return Contains(DateTime.Now); }
        }

        /// <summary>
        /// True from StartTime up to, not including, EndTime.
        /// </summary>
        public bool Contains(DateTime time)
        {
            return time >= StartTime && time < EndTime;
        }

        public JSONObject ConvertToJSON()
        {
            var result = new JSONObject();
            result.AddField(JsonStringStart, StartTime.ToString("o", CultureInfo.InvariantCulture));
            result.AddField(JsonStringEnd, EndTime.ToString("o", CultureInfo.InvariantCulture));
            return result;
        }

        public bool InitFromJSON(JSONObject data)
        {
            StartTime = DateTime.Parse(data[JsonStringStart].str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            EndTime = DateTime.Parse(data[JsonStringEnd].str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return true;
        }
    }
}
