/*
 * Records one attempt to load the game. The constructor stores the duration, a success flag held
 * as an int and an error text, then appends them as JSON parameters. GetCustomParameters returns
 * the same three keys as strings.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class LoadingGameAttempted : ConcreteEvent
    {

        private int _loadingDuration;
        /// <summary>
        /// This is an int, not a bool, so it is sent as whatever number the caller passes, such as
        /// 1 or 0.
        /// </summary>
        private int _isLoadingSuccess;
        private string _loadingError;

        public LoadingGameAttempted(int loadingDuration, int isLoadingSuccess, string loadingError)
        {
            Type = AnanyticEventType.LoadingGameAttempted;
            _loadingDuration = loadingDuration;
            _isLoadingSuccess = isLoadingSuccess;
            _loadingError = loadingError;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLoadingGameDuration, _loadingDuration));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLoadingGameAttemptedSuccess, _isLoadingSuccess));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLoadingGameAttemptedError, _loadingError));
        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLoadingGameDuration, _loadingDuration.ToString());
            res.Add(PlatformServicesConstants.MDLoadingGameAttemptedSuccess, _isLoadingSuccess.ToString());
            // The error text is stored unchanged, so a null error becomes a null dictionary value
            // rather than throwing.
            res.Add(PlatformServicesConstants.MDLoadingGameAttemptedError, _loadingError);
            return res;
        }
    }
}
