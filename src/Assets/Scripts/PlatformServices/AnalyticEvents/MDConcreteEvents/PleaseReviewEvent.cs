/*
 * Analytics event for a review prompt that records the level number only. The number is appended
 * to the JSON parameters when the event is built and returned as text from GetCustomParameters.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class PleaseReviewEvent : ConcreteEvent
    {
        private int _levelNumber;

        public PleaseReviewEvent(int levelNumber)
        {
            Type = AnanyticEventType.PleaseReviewEvent;
            _levelNumber = levelNumber;
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // Because int.ToString is used, a level of 0 is still sent, as "0", and is not left
            // out.
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());

            return res;
        }
    }
}
