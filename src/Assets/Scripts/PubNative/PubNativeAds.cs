using PubNative;
using UnityEngine;

namespace Assets.Scripts.PubNative
{
    /// <summary>
    /// A native ad ready to show: what the service says about it and its loaded icon.
    /// </summary>
    public class PubNativeAds
    {
        public PubNativeAds(NativeAdModel data, Texture2D icon)
        {
            Data = data;
            Icon = icon;
        }

        public NativeAdModel Data { get; private set; }

        public Texture2D Icon { get; private set; }
    }
}
