/*
 * Records one match as the level, the matched element count and the power-up count. These are kept
 * as ints in the JSON list and turned into strings in GetCustomParameters.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for one match: the level, the number of matched elements and how many of them
    /// were power-ups.
    /// </summary>
    public class ElementsMatchEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _elementsCount;
        private int _specialElementsCount;

        /// <summary>
        /// Both counts are stored as given. Nothing checks that specialElementsCount does not
        /// exceed elementsCount, or that either count is positive.
        /// </summary>
        public ElementsMatchEvent(int levelNumber, int elementsCount, int specialElementsCount)
        {
            Type = AnanyticEventType.ElementsMatchEvent;
            _levelNumber = levelNumber;
            _elementsCount = elementsCount;
            _specialElementsCount = specialElementsCount;

            FormJsonParametersList();

            // For example, level 12 with 5 elements, 1 of them a power-up, gives a list holding
            // the device id, then 12, 5 and 1.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDElementsNumberKey, _elementsCount));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSpecialElementsNumberKey, _specialElementsCount));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // The same match gives "12", "5" and "1" here.
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDElementsNumberKey, _elementsCount.ToString());
            res.Add(PlatformServicesConstants.MDSpecialElementsNumberKey, _specialElementsCount.ToString());

            return res;
        }
    }
}
