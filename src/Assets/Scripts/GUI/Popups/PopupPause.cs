/*
 * Pause menu shown over a running level: filling it pauses the game, and Close resumes it after
 * unblocking the HUD. Each button is mapped by its GameObject name to a handler that logs an
 * analytics event through PlatformServices and then acts. Quitting and restarting do not navigate
 * directly; both hand off to a PopupLoseLife built with MapNavigationArgs for the current level.
 * Settings replaces this popup and leaves the HUD unblock to the settings popup's close callback.
 * A native ad panel is shown or hidden during handler setup, depending on the current level
 * number.
 */
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Shared;
using Assets.Scripts.PubNative;
using Assets.Scripts.PubNative.View;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupPause : PopupBase
    {
        #region Constants

        private const string BoySpriteName = "character_boy";
        private const string GirlSpriteName = "character_girl";

        #endregion
        #region Inspector variables
        [SerializeField]
        private UILabel _labelTitle;
        #endregion

        public UIButton BtnRestartLevel;
        public UIButton BtnReturnToMap;
        public UIButton BtnSettings;
        public UIButton BtnContinueGame;
        [SerializeField]
        private PubNativePanelView _pubNativePanel;

        protected override void GetText()
        {
            _labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupPauseTitle");
        }

        protected override void InitUIHandlers()
        {

            base.InitUIHandlers();
            // Assigns a new map keyed by each button's GameObject name. The collection initializer
            // uses Add, so two of these buttons sharing a name would throw here.
            Commands = new Dictionary<string, ICommandUI>
            {
                {BtnClose.name, new SimpleActionClickCommand(CloseButtonClickHandler)},
                {BtnContinueGame.name, new SimpleActionClickCommand(ContinueButtonClickHandler)},
                {BtnReturnToMap.name, new SimpleActionClickCommand(LoadMapSceneClickHandler)},
                {BtnSettings.name, new SimpleActionClickCommand(OpenSettingsPopup)},
                {BtnRestartLevel.name, new SimpleActionClickCommand(RestartLevelClickHandler)}
            };

            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenPresented();

            var currentLevel = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
            // The panel is set explicitly either way, so its visibility always follows this check
            // for the current level.
            if (UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowPubNativeAd(PubNativeAdLocation.PauseScreen, currentLevel))
            {
                _pubNativePanel.Show();
            }
            else
            {
                _pubNativePanel.Hide();
            }
        }

        private void LoadMapSceneClickHandler()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenQuitClick();
            // Quitting does not close this popup here; a lose-life popup takes over, given
            // MapNavigationArgs that carry only the current level number.
            var popup = UIManager.Instance.CreateNewUIElement<PopupLoseLife>(UIElementType.PopupLoseLife, true, true);
            popup.InitPopup(new MapNavigationArgs(GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber));
        }

        private void RestartLevelClickHandler()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenRestartClick();
            var level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
            var popup = UIManager.Instance.CreateNewUIElement<PopupLoseLife>(UIElementType.PopupLoseLife, true, true);
            // The level is passed twice with false, unlike the single-argument args used for
            // quitting. The Restart start type is registered only after the lose-life popup has
            // been created.
            popup.InitPopup(new MapNavigationArgs( level, level, false));
            UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterLevelStartType(LevelStartType.Restart);
        }

        private bool IsEnergyEnough()
        {
            if (UserStorage.Instance.Energy.TotalValue <= 0)
            {
                return false;
            }

            return true;
        }

        private void OpenSettingsPopup()
        {
            // In ACS debug builds, the settings button opens the ACS debug popup instead. This
            // popup is not closed on that path, so the game stays paused beneath it.
            if (PlatformBuildSettings.Current.IsACSDebugMode == true)
            {
                var popupACSDebug = UIManager.Instance.CreateNewUIElement<PopupACSDebug>(UIElementType.PopupACSDebug, true, true);
                popupACSDebug.Initialize(ACSController.Instance.DebugData);
            }
            else
            {
                UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenSettingsClick();
                var popupSettings = UIManager.Instance.CreateNewUIElement<PopupSettings>(UIElementType.Settings, true, false);
                // The HUD unblock is handed to the settings popup's close callback, because this
                // popup leaves through CloseWithoutEventRaising rather than its own Close
                // override.
                popupSettings.OnClosePopup = UnblockHudPanel;
                CloseWithoutEventRaising();
            }
        }

        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();
            // Pauses the game after the base has filled the UI; Close holds the matching unpause.
            GameManager<BaseGameObject>.Pause(true);
        }

        private void UnblockHudPanel()
        {
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(false);
        }

        private void ContinueButtonClickHandler()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenContinueClick();
            Close();
        }

        private void CloseButtonClickHandler()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPauseScreenCloseClick();
            Close();
        }

        public override void Close()
        {
            // The HUD is unblocked and the game unpaused before the base close runs, so the
            // Continue and Close buttons both restore play the same way.
            UnblockHudPanel();
            GameManager<BaseGameObject>.Pause(false);
            base.Close();
        }
    }
}
