/*
 * Records the level start popup for analytics. The constructor copies the level number, energy,
 * both currency amounts and the boost list into fields and appends one JSON parameter per value.
 * GetCustomParameters rebuilds the same five keys as strings. Energy is stored under the lives
 * key.
 */
using Assets.Scripts.Boosts;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class LevelPopupStartEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _energy;
        private int _hardCurrency;
        private int _softCurrency;
        /// <summary>
        /// Holds the caller's list object itself, so any change to that list before
        /// GetCustomParameters runs shows up in its output.
        /// </summary>
        private List<BoostType> _boostTypes;

        public LevelPopupStartEvent(int levelNumber, int energy, int hardCurrency,int softCurrency, List<BoostType> boostTypes)
        {
            Type = AnanyticEventType.LevelPopupStartEvent;
            _levelNumber = levelNumber;
            _energy = energy;
            _hardCurrency = hardCurrency;
            _softCurrency = softCurrency;
            _boostTypes = boostTypes;

            // Called after the fields are set and before the five appends, which add to
            // jsonParametersList in the order the keys appear below.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDListBoostsKey, _boostTypes));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());
            // Boosts become their enum names joined by commas, so two boosts give "first,second"
            // and an empty list gives an empty string; a null list throws here.
            res.Add(PlatformServicesConstants.MDListBoostsKey, string.Join(",", _boostTypes.ConvertAll(boost => boost.ToString()).ToArray()));

            return res;
        }

    }
}
