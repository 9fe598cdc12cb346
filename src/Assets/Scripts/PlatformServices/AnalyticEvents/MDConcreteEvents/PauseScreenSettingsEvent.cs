/*
 * Logs that settings were opened from the pause screen, keyed by level number alone. The value is
 * added as a JSON parameter and returned as a string by GetCustomParameters.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class PauseScreenSettingsEvent : ConcreteEvent
    {
        private int _levelNumber;

        public PauseScreenSettingsEvent(int levelNumber)
        {
            Type = AnanyticEventType.PauseScreenSettingsEvent;
            _levelNumber = levelNumber;
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // Level 5 yields a one-entry dictionary mapping the level number key to "5".
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());

            return res;
        }
    }
}
