using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// Shown while the game waits on a long operation (a login, restoring purchases); it has no
    /// close button and is closed by the code that opened it when the operation ends.
    /// </summary>
    internal class PopupLoadingBar : PopupBase
    {
        [SerializeField]
        private UILabel _labelText;

        protected override void GetText()
        {
            _labelText.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoadingDefaultText");
        }
    }
}
