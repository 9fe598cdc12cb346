/*
 * Records one ad display. The constructor fills the JSON list, and GetCustomParameters returns the
 * same two fields as strings.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for an ad shown: the level and the kind of ad (banner or full screen).
    /// </summary>
    public class BannerPresentedEvent : ConcreteEvent
    {
        private int _levelNumber;
        private string _bannerName;

        public BannerPresentedEvent(int levelNumber, string bannerName)
        {
            Type = AnanyticEventType.BannerPresentedEvent;
            _levelNumber = levelNumber;
            _bannerName = bannerName;

            FormJsonParametersList();

            // The level stays a number in the JSON. For example, level 7 with "fullscreen" gives
            // three objects: the device id, then 7, then "fullscreen".
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDBannerTypeKey, _bannerName));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // In the dictionary the level is text, so 7 becomes "7".
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDBannerTypeKey, _bannerName);

            return res;
        }
    }
}
