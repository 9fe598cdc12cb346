/*
 * Records the level and the energy left when the failed screen is closed, in two forms. The
 * constructor fills jsonParametersList once. GetCustomParameters builds a new string dictionary on
 * each call. Both forms carry the same two keys in the same order.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for closing the level failed screen: the level and the energy left.
    /// </summary>
    public class FailedScreenCloseEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _energy;

        public FailedScreenCloseEvent(int levelNumber, int energy)
        {
            Type = AnanyticEventType.FailedScreenCloseEvent;
            _levelNumber = levelNumber;
            _energy = energy;

            // Runs before the two Adds below, which append to jsonParametersList.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());

            return res;
        }
    }
}
