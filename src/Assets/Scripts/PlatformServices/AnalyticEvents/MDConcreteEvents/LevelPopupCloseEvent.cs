/*
 * Reports the level start popup being closed without playing, with the level, energy, both
 * currencies and the chosen boosts. The constructor appends five parameters to jsonParametersList
 * after FormJsonParametersList, passing the boost list to FormJsonParameter whole.
 * GetCustomParameters flattens that list into one comma-separated string.
 */
using Assets.Scripts.Boosts;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for closing the level start popup without playing. It records the level,
    /// energy, both currencies and the chosen boosts.
    /// </summary>
    public class LevelPopupCloseEvent : ConcreteEvent
    {
        private int _levelNumber;
        private int _energy;
        private int _hardCurrency;
        private int _softCurrency;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so changes the caller makes later show up in
        /// GetCustomParameters.
        /// </summary>
        private List<BoostType> _boostTypes;

        public LevelPopupCloseEvent(int levelNumber, int energy, int hardCurrency, int softCurrency, List<BoostType> boostTypes)
        {
            Type = AnanyticEventType.LevelPopupCloseEvent;
            _levelNumber = levelNumber;
            _energy = energy;
            _hardCurrency = hardCurrency;
            _softCurrency = softCurrency;
            _boostTypes = boostTypes;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            // Hard currency comes before soft here, the reverse of LevelInfoPresentedEvent, in
            // both the JSON list and the dictionary.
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
            // Joins each boost's ToString text with commas: two boosts give "A,B" and an empty
            // list gives an empty string. The list must not be null, since ConvertAll is called on
            // it.
            res.Add(PlatformServicesConstants.MDListBoostsKey, string.Join(",", _boostTypes.ConvertAll(boost => boost.ToString()).ToArray()));

            return res;
        }
    }
}
