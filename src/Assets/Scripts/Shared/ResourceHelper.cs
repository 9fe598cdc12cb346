using Assets.Scripts.AssetLoader;
using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Loads an asset by path from wherever it is kept: an asset of a loaded asset bundle
    /// ("Assets/AdditionalAssets/...") comes from that bundle, anything else from Resources.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns null for a null or empty path and for an asset that is in no loaded bundle and
        /// not in Resources, so callers can store a miss without retrying it.
        /// </summary>
        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            AssetBundle assetBundle;
            if (AssetBundleLoader.Instance.BundleContainsObject(path, out assetBundle))
            {
                return assetBundle.LoadAsset(path);
            }

            return Resources.Load(path);
        }
    }
}
