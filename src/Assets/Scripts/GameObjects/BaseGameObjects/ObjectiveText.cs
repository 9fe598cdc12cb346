/*
 * Fills a serialized label with the localized objective bonus text on Awake; UpdateText can be
 * called again to refresh it and does nothing when no label is assigned.
 */
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class ObjectiveText : MonoBehaviour
    {
        [SerializeField]
        private UILabel _bonusText;


        public void UpdateText()
        {
            if (_bonusText != null)
            {
                _bonusText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyObjectiveBonusText");
            }
        }
        private void Awake()
        {
            UpdateText();
        }

    }
}
