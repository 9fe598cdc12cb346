/*
 * Shows a hint for a power-up. Initialize stores the type, and UpdateView loads the matching
 * texture from Resources and enables the matching child effect. Only the bomb, arrow and prism
 * types change the view, and any other type leaves the material and children as they were.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.PowerUpsHints
{
    public class PowerUpHintView : MonoBehaviour
    {
        public ObjectTypeEnum Type { get; private set; }

        public void Initialize(ObjectTypeEnum type)
        {
            Type = type;
            UpdateView();
        }

        private void UpdateView()
        {
            string texturePath = null;
            switch (Type)
            {
                case ObjectTypeEnum.PowerUpBomb:
                    texturePath = string.Format("Textures/PowerUpsHints/{0}", ("bomb"));
                    transform.FindChild("Bomb_hint_effect").gameObject.SetActive(true);
                    break;
                case ObjectTypeEnum.PowerUpArrow:
                    texturePath = string.Format("Textures/PowerUpsHints/{0}", ("arrow"));
                    transform.FindChild("Arrow_hint_effect").gameObject.SetActive(true);
                    break;
                case ObjectTypeEnum.PowerUpPrism:
                    texturePath = string.Format("Textures/PowerUpsHints/{0}", ("rainbow"));
                    transform.FindChild("Prism_hint_effect").gameObject.SetActive(true);
                    break;
                default:
                    return;
            }
            
            // Resources.Load returns null for a missing path, and the as cast also yields null for
            // an asset that is not a texture, so in those cases the material gets no texture.
            var texture = Resources.Load(texturePath) as Texture;
            GetComponent<Renderer>().material.mainTexture = texture;
        }

        public void Destroy()
        {
            if (gameObject != null)
                DestroyObject(gameObject);
        }
    }
}
