/*
 * Records a replay chosen from the win screen, with the level number and the hard and soft
 * currency amounts. The constructor appends one JSON parameter for each value. GetCustomParameters
 * rebuilds all three as strings under the same keys.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class WinScreenReplayEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _hardCurrency;
        private int _softCurrency;

        public WinScreenReplayEvent(int levelNumber, int hardCurrency, int softCurrency)
        {
            Type = AnanyticEventType.WinScreenReplayEvent;
            _levelNumber = levelNumber;
            _hardCurrency = hardCurrency;
            _softCurrency = softCurrency;
            // Called after all three fields are set and before the appends. These add the level,
            // hard currency and soft currency in that order.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            // Each call makes a fresh dictionary, so repeated calls give equal but separate
            // results.
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());

            return res;
        }
    }
}
