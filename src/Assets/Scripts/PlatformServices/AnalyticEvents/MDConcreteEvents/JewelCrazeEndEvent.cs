/*
 * Reports the end of the jewel craze with the level and its length as whole seconds. The
 * constructor stores the two ints and appends them to jsonParametersList after
 * FormJsonParametersList. GetCustomParameters repeats them as text under the same keys.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for the end of the jewel craze: the level and its length in seconds.
    /// </summary>
    public class JewelCrazeEndEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _time;

        public JewelCrazeEndEvent(int levelNumber, int time)
        {
            Type = AnanyticEventType.JewelCrazeEndEvent;
            _levelNumber = levelNumber;
            _time = time;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            // The keys and their order match GetCustomParameters below: the level first, then the
            // time under MDTimeKey.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDTimeKey, _time));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDTimeKey, _time.ToString());

            return res;
        }
    }
}
