using System;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.DailyBonus
{
    /// <summary>
    /// The last bonus the player claimed: its day in the cycle and its date, or day 0 when none was.
    /// </summary>
    internal class DailyBonusRequestData : EventArgs
    {
        public DailyBonusRequestData(int day, DateTime date)
        {
            Day = day;
            Date = date;
        }

        public int Day { get; private set; }

        public DateTime Date { get; private set; }
    }

    /// <summary>
    /// The "dailybonus" endpoint keeps the last claim: posting a day and a date stores the claim,
    /// posting nothing only reads it.
    /// </summary>
    internal class DailyBonusRequest : AuthorizedRequest
    {
        private const string JsonDay = "day";
        private const string JsonDate = "date";
        private const string DateFormat = "yyyy-MM-dd";

        private readonly int _claimedDay;
        private readonly DateTime _claimDate;

        /// <summary>
        /// Reads the last claim.
        /// </summary>
        public DailyBonusRequest(MonoBehaviour parentManager)
            : this(0, DateTime.MinValue, parentManager)
        {
        }

        /// <summary>
        /// Stores a claim of the given day on the given date.
        /// </summary>
        public DailyBonusRequest(int claimedDay, DateTime claimDate, MonoBehaviour parentManager)
            : base("dailybonus", parentManager)
        {
            _claimedDay = claimedDay;
            _claimDate = claimDate;
        }

        public event EventHandler<DailyBonusRequestData> Completed;

        protected virtual void OnCompleted(DailyBonusRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject(JSONObject.Type.OBJECT);
            if (_claimedDay > 0)
            {
                jsonParam.AddField(JsonDay, _claimedDay);
                jsonParam.AddField(JsonDate, _claimDate.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture));
            }

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            if (xsfData[JsonDay] == null || xsfData[JsonDate] == null)
            {
                OnCompleted(new DailyBonusRequestData(0, DateTime.MinValue));
                return;
            }

            var date = DateTime.ParseExact(xsfData[JsonDate].str, DateFormat, System.Globalization.CultureInfo.InvariantCulture);
            OnCompleted(new DailyBonusRequestData((int)xsfData[JsonDay].n, date));
        }
    }
}
