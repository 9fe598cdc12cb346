/*
 * A time action is a UCPAction plus an extra-time flag, a period and a loyalty value, all read
 * from JSON by ActionFromJson.
 */
using System;

namespace Assets.UnityCrossPromo.Actions
{
    public class UCPTimeAction : UCPAction
    {
        public const string EXTRA_TIME_KEY = "extra_time";
        public const string PERIOD_KEY = "period";
        public const string LOYALTY_KEY = "loyalty";

        public bool ExtraTime { get; set; }
        public float Period { get; set; }
        public int Loyalty { get; set; }

        /// <summary>
        /// Only the two dates are checked with HasField and default to 0. Id, type, extra_time,
        /// period and loyalty are read directly, so the parser treats them as required.
        /// </summary>
        public static UCPTimeAction ActionFromJson(JSONObject json)
        {
            var newAction = new UCPTimeAction();
            newAction.ID = json[ID_KEY].str;
            newAction.Type = (ActionType)Enum.Parse(typeof(ActionType), json[TYPE_KEY].str);
            if (json.HasField(DATE_START_KEY))
            {
                newAction.DateStart = Convert.ToInt64(json[DATE_START_KEY].f);
            }
            if (json.HasField(DATE_STOP_KEY))
            {
                newAction.DateStop = Convert.ToInt64(json[DATE_STOP_KEY].f);
            }
            newAction.ExtraTime = json[EXTRA_TIME_KEY].b;
            newAction.Period = json[PERIOD_KEY].n;
            // Convert.ToInt32 rounds the float to the nearest integer, with ties to even: 2.5
            // becomes 2 and 3.5 becomes 4.
            newAction.Loyalty = Convert.ToInt32(json[LOYALTY_KEY].n);
            return newAction;
        }
    }
}
