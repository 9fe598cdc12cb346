/*
 * Records the display of a boost description together with the player's stock at that moment. The
 * constructor copies six fields, then builds the JSON list for ToString, with the device id first
 * and the fields after it in a fixed order. GetCustomParameters later turns the same fields into
 * strings. Both forms read the fields as set at construction, so the event is a snapshot.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a boost's description shown: the level, the boost, the screen it was
    /// opened from and the player's energy, gems and X-coins.
    /// </summary>
    public class BoostInfoPresentedEvent : ConcreteEvent
    {
        private int _levelNumber;
        private string _boostName;
        private string _placeFrom;
        private int _energy;
        private int _softCurrency;
        private int _hardCurrency;

        /// <summary>
        /// The argument order is soft currency before hard currency. FBLoginEvent takes the two the
        /// other way round.
        /// </summary>
        public BoostInfoPresentedEvent(int levelNumber, string boostName, string placeFrom, int energy, int softCurrency, int hardCurrency)
        {
            Type = AnanyticEventType.BoostInfoPresentedEvent;
            _levelNumber = levelNumber;
            _boostName = boostName;
            _placeFrom = placeFrom;
            _energy = energy;
            _softCurrency = softCurrency;
            _hardCurrency = hardCurrency;

            // Has to run first: it creates the list and adds the device id.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDBoostNameKey, _boostName));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPlaceFromKey, _placeFrom));
            // The energy count is sent under MDLivesKey.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            // Unlike the JSON list, this dictionary has no device id.
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDBoostNameKey, _boostName);
            res.Add(PlatformServicesConstants.MDPlaceFromKey, _placeFrom);
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency.ToString());

            return res;
        }
    }
}
