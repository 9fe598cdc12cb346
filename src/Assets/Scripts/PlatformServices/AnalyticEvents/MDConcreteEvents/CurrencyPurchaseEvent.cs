/*
 * Records a purchase paid in game currency. The event type comes from the caller, so one class
 * serves more than one type while the parameters stay the same. The constructor builds the JSON
 * list with the device id and five fields, and GetCustomParameters returns those five as strings.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a purchase paid with gems or X-coins. The type is the energy or the
    /// currency purchase event; progress is the highest opened level, level the one played.
    /// </summary>
    public class CurrencyPurchaseEvent : ConcreteEvent
    {
        private string _purchaseType;
        private int _progress;
        private int _levelNumber;
        private int _energy;
        private int _softCurrency;

        public CurrencyPurchaseEvent(AnanyticEventType eventType, string purchaseType, int progress, int levelNumber, int energy, int softCurrency)
        {
            // Nothing checks which type is passed. Whatever value arrives is printed by ToString
            // as the event name.
            Type = eventType;
            _purchaseType = purchaseType;
            _progress = progress;
            _levelNumber = levelNumber;
            _energy = energy;
            _softCurrency = softCurrency;

            FormJsonParametersList();

            // For example, purchase type "energy", progress 30, level 25, energy 4 and soft
            // currency 120 give six JSON objects: the device id, then these values in this order.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDTypeOfPurchaseKey, _purchaseType));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDProgressKey, _progress));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // Only the soft currency count is sent. This event has no hard currency field.
            res.Add(PlatformServicesConstants.MDTypeOfPurchaseKey, _purchaseType);
            res.Add(PlatformServicesConstants.MDProgressKey, _progress.ToString());
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());

            return res;
        }
    }
}
