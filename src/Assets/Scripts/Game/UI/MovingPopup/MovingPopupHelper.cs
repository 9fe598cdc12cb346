/*
 * Singleton that caches the localized moving-popup texts by popup type and rebuilds them whenever
 * the language changes. Initialize must run before GetMovingPopupText, because the dictionary is
 * created there.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.UI.MovingPopup
{
    public class MovingPopupHelper : UnitySingleton<MovingPopupHelper>
    {
        public enum TypeMovingPopup
        {
            Jewelcraze, Complete, Undefined
        }

        IDictionary<TypeMovingPopup, string> _movingPopupText;

        public void Initialize()
        {
            _movingPopupText = new Dictionary<TypeMovingPopup, string>();
            InitMovingPopupText();
            // Each call adds another subscription, but the handler clears the table before adding,
            // so repeated runs still leave one entry per type.
            LocalizationManager.Instance.LanguageChanged += InitMovingPopupText;
        }

        public void InitMovingPopupText()
        {
            _movingPopupText.Clear();
            _movingPopupText.Add(TypeMovingPopup.Complete,  LocalizationManager.Instance.GetTextValue("KeyMovingPopupLevelComplete"));
            _movingPopupText.Add(TypeMovingPopup.Jewelcraze, LocalizationManager.Instance.GetTextValue("KeyMovingPopupJewelCraze"));
        }

        public string GetMovingPopupText(TypeMovingPopup type)
        {
            // Only Complete and Jewelcraze are stored, so asking for Undefined throws
            // KeyNotFoundException.
            return _movingPopupText[type];
        }

    }
}
