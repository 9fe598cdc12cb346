/*
 * Reports the level start popup being shown, with the level, the way it was opened as free text,
 * and the player's energy and two currencies. The constructor keeps the five values and appends
 * them to jsonParametersList after FormJsonParametersList. GetCustomParameters returns them as a
 * new string dictionary under the same keys and in the same order.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for the level start popup shown: the level, how it was started (map, restart or
    /// continue) and the player's energy, gems and X-coins.
    /// </summary>
    public class LevelInfoPresentedEvent : ConcreteEvent
    {
        private int _levelNumber;
        /// <summary>
        /// Kept as given, with no check against a fixed set of values, so whatever text the caller
        /// passes is what gets reported.
        /// </summary>
        private string _startMethod;
        private int _energy;
        private int _softCurrency;
        private int _hardCurrency;

        public LevelInfoPresentedEvent(int levelNumber, string startMethod, int energy, int softCurrency, int hardCurrency)
        {
            Type = AnanyticEventType.LevelInfoPresentedEvent;
            _levelNumber = levelNumber;
            _startMethod = startMethod;
            _energy = energy;
            _softCurrency = softCurrency;
            _hardCurrency = hardCurrency;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            // The start method goes under MDPlaceFromKey; it is the only string parameter of this
            // event.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPlaceFromKey, _startMethod));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            // Added without ToString, so a null start method becomes a null value in the
            // dictionary.
            res.Add(PlatformServicesConstants.MDPlaceFromKey, _startMethod);
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency.ToString());

            return res;
        }
    }
}
