/*
 * Base data for a cross-promo action read from JSON. The key constants name the fields that the
 * subclass parsers read. DateStart and DateStop hold JSON numbers converted to long, and they stay
 * 0 when absent.
 */
using System;

namespace Assets.UnityCrossPromo.Actions
{
    public class UCPAction
    {
        public const string ID_KEY = "id";
        public const string TYPE_KEY = "type";
        public const string DATE_START_KEY = "date_start";
        public const string DATE_STOP_KEY = "date_stop";

        /// <summary>
        /// Enum.Parse matches these names against the JSON "type" string, so renaming a member
        /// changes which strings parse.
        /// </summary>
        public enum ActionType { time, notice }
        public string ID { get; set; }
        public ActionType Type { get; set; }
        public long DateStart { get; set; }
        public long DateStop { get; set; }
    }
}
