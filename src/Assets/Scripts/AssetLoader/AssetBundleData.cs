/*
 * Holds an asset bundle's name and version together with its loaded AssetBundle, a version-cached
 * flag and a size coefficient. The shorter constructor leaves the coefficient at 0, and neither
 * constructor sets Bundle or IsVersionCached.
 */
using UnityEngine;

namespace Assets.Scripts.AssetLoader
{
    internal class AssetBundleData
    {
        public string Name;
        public int Version;
        public AssetBundle Bundle;
        public bool IsVersionCached;
        public float AssetsSizeСoef;

        public AssetBundleData(string assetBundleName, int assetBundleVersion)
        {
            Name = assetBundleName;
            Version = assetBundleVersion;
        }

        public AssetBundleData(string name, int version, float assetsSizeСoef)
        {
            Name = name;
            Version = version;
            AssetsSizeСoef = assetsSizeСoef;
        }
    }
}
