/*
 * Shows the lost dragonlings popup, which plays open and close sounds. Its play button records a
 * map start, closes this popup and opens the loadout popup for the fixed first level.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupLostDragonlings : PopupBase
    {
        // Constants
        public const int LostDragonlingsFirstLevel = 109;

        // Fields
        [SerializeField] private UIButton _playButton;

        // Methods
        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // The command key is the play button's GameObject name, added to the commands the base
            // class already made.
            Commands.Add(_playButton.name, new SimpleActionClickCommand(PlayButtonClick));
        }

        protected override void FillUIElementsInfo()
        {
            AudioManager.Instance.PlaySoundUi (UIAudioClipTypes.PopupOpen);

        }

        public override void Close()
        {
            AudioManager.Instance.PlaySoundUi (UIAudioClipTypes.PopupClose);
            base.Close();
        }

        private void PlayButtonClick()
        {
            // The start type is registered before the loadout opens, so it applies to the next
            // level start.
            PlatformServices.PlatformServices.Instance.RegisterLevelStartType (LevelStartType.Map);
            Close();
            var loadout = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, true);
            loadout.Initialize(LostDragonlingsFirstLevel, false);
        }
    }
}
