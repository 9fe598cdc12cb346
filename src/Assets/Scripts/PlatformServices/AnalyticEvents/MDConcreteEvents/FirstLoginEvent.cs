/*
 * Reports the first login with the user id and the progress value, both held in fields set once by
 * the constructor. The same pair goes into jsonParametersList at construction and into a fresh
 * dictionary on each GetCustomParameters call.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for the first login: the user id and the progress at that moment.
    /// </summary>
    public class FirstLoginEvent : ConcreteEvent
    {
        private string _userId;
        private int _progress;

        public FirstLoginEvent(string userId, int progress)
        {
            Type = AnanyticEventType.FirstLoginEvent;
            _userId = userId;
            _progress = progress;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDUserId, _userId));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDProgressKey, _progress));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // The id is added as given, with no conversion; a Dictionary accepts a null value
            // here.
            res.Add(PlatformServicesConstants.MDUserId, _userId);
            res.Add(PlatformServicesConstants.MDProgressKey, _progress.ToString());

            return res;
        }
    }
}
