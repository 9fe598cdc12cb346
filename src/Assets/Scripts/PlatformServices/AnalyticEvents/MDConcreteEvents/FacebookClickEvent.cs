/*
 * Records the offer to connect Facebook, with the level and the source button. It is built as a
 * JSON list for ToString and as a string dictionary.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for the Facebook connection offered: the level and the button it came from.
    /// </summary>
    public class FacebookClickEvent : ConcreteEvent
    {
        private int _levelNumber;
        private string _placeFrom;

        public FacebookClickEvent(int levelNumber, string placeFrom)
        {
            Type = AnanyticEventType.FacebookClickEvent;
            _levelNumber = levelNumber;
            _placeFrom = placeFrom;

            // Creates the list with the device id first. The two Adds below depend on it.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPlaceFromKey, _placeFrom));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // The level becomes text, so 3 turns into "3". The source button name passes through
            // as is.
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDPlaceFromKey, _placeFrom);

            return res;
        }
    }
}
