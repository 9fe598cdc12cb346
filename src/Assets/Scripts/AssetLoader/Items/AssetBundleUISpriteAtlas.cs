/*
 * On Awake, loads an object by the serialized name through ResourceHelper and, if it is a
 * GameObject, gives its UIAtlas component to the UISprite on the same object.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.AssetLoader.Items
{
    public class AssetBundleUISpriteAtlas : MonoBehaviour
    {
        [SerializeField]
        private string _assetName;

        void Start()
        {
            DebugLogger.Log("start");
        }

        void Awake()
        {
            var uiSprite = GetComponent<UISprite>();

            if (uiSprite != null)
            {
                // An empty or null name skips loading entirely, leaving the sprite's current atlas
                // untouched. A failed load only logs a warning.
                if (!string.IsNullOrEmpty(_assetName))
                {
                    GameObject atlasObject = ResourceHelper.Load(_assetName) as GameObject;
                    if (atlasObject != null)
                    {
                        uiSprite.atlas = atlasObject.GetComponent<UIAtlas>();
                    }
                    else
                    {
                        DebugLogger.LogWarning("Can't find asset : " + _assetName);
                    }
                }
            }
        }
    }
}
