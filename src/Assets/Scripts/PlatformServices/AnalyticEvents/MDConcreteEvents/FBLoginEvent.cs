/*
 * Records a Facebook login with the player's level, Facebook id, progress and resources. The
 * constructor copies the six fields and builds the JSON list for ToString, with the device id
 * first. GetCustomParameters returns the same fields as strings, without the device id.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for joining Facebook: the level, the Facebook id, the progress and the player's
    /// energy, X-coins and gems.
    /// </summary>
    public class FBLoginEvent : ConcreteEvent
    {
        private int _levelNumber;
        private string _fbId;
        private int _progress;
        private int _energy;
        private int _hardCurrency;
        private int _softCurrency;

        /// <summary>
        /// Hard currency comes before soft currency here, the reverse of BoostInfoPresentedEvent.
        /// Callers must not swap the two, and the compiler cannot catch a swap because both are
        /// int.
        /// </summary>
        public FBLoginEvent(int levelNumber, string fbId, int progress, int energy, int hardCurrency, int softCurrency)
        {
            Type = AnanyticEventType.FBLoginEvent;
            _levelNumber = levelNumber;
            _fbId = fbId;
            _progress = progress;
            _energy = energy;
            _hardCurrency = hardCurrency;
            _softCurrency = softCurrency;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDFbIdKey, _fbId));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDProgressKey, _progress));
            // Energy is sent under MDLivesKey, as in the other events.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLivesKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            // A null fbId is kept as a null value. Dictionary allows null values; only null keys
            // throw.
            res.Add(PlatformServicesConstants.MDFbIdKey, _fbId);
            res.Add(PlatformServicesConstants.MDProgressKey, _progress.ToString());
            res.Add(PlatformServicesConstants.MDLivesKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyKey, _hardCurrency.ToString());
            res.Add(PlatformServicesConstants.MDSoftCurrencyKey, _softCurrency.ToString());

            return res;
        }
    }
}
