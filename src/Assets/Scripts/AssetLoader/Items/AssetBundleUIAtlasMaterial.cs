/*
 * Loads a material by the serialized name through ResourceHelper and sets it as the sprite
 * material of the UIAtlas on this object. This happens on Awake and again whenever UpdateMaterial
 * is called. ExecuteInEditMode makes Awake run in the editor as well.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.AssetLoader.Items
{
    [ExecuteInEditMode]
    class AssetBundleUIAtlasMaterial : MonoBehaviour
    {
        [SerializeField]
        private string _assetName;

        void Start()
        {
            DebugLogger.Log("start");
        }

        void Awake()
        {
            var atlas = GetComponent<UIAtlas>();
            if (atlas != null)
            {
                atlas.spriteMaterial = ResourceHelper.Load(_assetName) as Material;
            }
        }

        /// <summary>
        /// Repeats the Awake assignment so the material can be reloaded on demand, for example
        /// after bundles finish loading.
        /// </summary>
        public void UpdateMaterial()
        {
            var atlas = GetComponent<UIAtlas>();
            if (atlas != null)
            {
                atlas.spriteMaterial = ResourceHelper.Load(_assetName) as Material;
            }
        }
    }
}
