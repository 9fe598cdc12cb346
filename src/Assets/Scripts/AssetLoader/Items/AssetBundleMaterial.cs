/*
 * Assigns a material loaded by name through ResourceHelper to this object's MeshRenderer on Awake,
 * and clears it on destroy. If the loaded object is not a Material, the assignment receives null.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.AssetLoader.Items
{
    class AssetBundleMaterial : MonoBehaviour
    {
        [SerializeField]
        private string _assetName;
        
        void Awake()
        {
            var renderer = GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                renderer.material = ResourceHelper.Load(_assetName) as Material;
            }
        }

        void OnDestroy()
        {
            var renderer = GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                renderer.material = null;
            }
        }
    }
}
