// Stand-in for the PubNative native ads SDK: a request answers with an ad only when a test has
// readied one (each readied ad answers one request); otherwise it fails with "no fill".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PubNative
{
    /// <summary>
    /// One native ad as the service describes it: title, icon and click addresses, store rating.
    /// </summary>
    public class NativeAdModel
    {
        public string title;
        public string icon_url;
        public string click_url;
        public double? store_rating;
        public AppDetails app_details;
    }

    public class AppDetails
    {
        public double store_rating;
    }

    public static class PubNativeRequest
    {
        public const string NoFillError = "no fill";

        private static readonly Queue<NativeAdModel> _readyAds = new Queue<NativeAdModel>();

        public static void RequestNativeAd(string appToken, Action<NativeAdModel> onLoaded, Action<string> onFailed)
        {
            if (_readyAds.Count == 0)
            {
                Debug.Log("PubNative: no ad ready");
                onFailed(NoFillError);
                return;
            }

            onLoaded(_readyAds.Dequeue());
        }

        #region stand-in

        /// <summary>
        /// Readies an ad for the next request.
        /// </summary>
        public static void StandInReadyAd(NativeAdModel ad)
        {
            _readyAds.Enqueue(ad);
        }

        public static void StandInReset()
        {
            _readyAds.Clear();
        }

        #endregion
    }
}
