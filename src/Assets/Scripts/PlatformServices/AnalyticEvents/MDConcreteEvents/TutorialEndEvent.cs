/*
 * Marks the end of a tutorial with its step and level number. Both values go into the JSON
 * parameter list and are returned by GetCustomParameters as strings under matching keys.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class TutorialEndEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _step;

        public TutorialEndEvent(int levelNumber, int step)
        {
            Type = AnanyticEventType.TutorialEndEvent;
            _levelNumber = levelNumber;
            _step = step;

            FormJsonParametersList();

            // The step is appended before the level number. GetCustomParameters adds them in the
            // same order, so both outputs list their keys alike.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDStepKey, _step));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDStepKey, _step.ToString());
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());

            return res;
        }
    }
}
