/*
 * Reports a hidden treasure purchase with the time left as a float and the key type as an int.
 * Both go into jsonParametersList when the event is built, and into a new string dictionary each
 * time GetCustomParameters is called.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a hidden treasure bought: the seconds left on the chest and the key type's
    /// index.
    /// </summary>
    public class HiddenTreasurePurchasedEvent : ConcreteEvent
    {
        private float _timeLeft;
        private int _keyType;

        public HiddenTreasurePurchasedEvent(float timeLeft, int keyType)
        {
            Type = AnanyticEventType.HiddenTreasurePurchasedEvent;
            _timeLeft = timeLeft;
            _keyType = keyType;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHiddenTreasureTimeLeftKey, _timeLeft));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHiddenTreasureKeyTypeKey, _keyType));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // float.ToString() follows the current culture, so 12.5 seconds may read "12.5" or
            // "12,5" depending on the device settings.
            res.Add(PlatformServicesConstants.MDHiddenTreasureTimeLeftKey, _timeLeft.ToString());
            res.Add(PlatformServicesConstants.MDHiddenTreasureKeyTypeKey, _keyType.ToString());

            return res;
        }
    }
}
