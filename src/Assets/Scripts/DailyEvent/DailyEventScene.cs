using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;

namespace Assets.Scripts.DailyEvent
{
    /// <summary>
    /// Daily event scene entry point. Navigated to with a level to start (a daily event level
    /// touched on the map, or restarted), it opens that level's loadout, or the energy offer when
    /// the player has no energy, as a touch on the level in this scene does. Coming back from a
    /// passed level starts nothing. The back button returns to the map.
    /// </summary>
    class DailyEventScene : BaseScene
    {
        public override SceneType SceneType
        {
            get { return SceneType.DailyEvent; }
        }

        public override void OnNavigatedTo(NavigationArgs args)
        {
            var dailyEventArgs = args as DailyEventNavigationArgs;
            if (dailyEventArgs != null && dailyEventArgs.LevelNumber.HasValue && !dailyEventArgs.IsLevelPassed)
            {
                StartLevel(dailyEventArgs.LevelNumber.Value);
            }
        }

        public override void OnNavigatedFrom()
        {
            UnitySingleton<BackButtonManager>.Instance.BackButtonAction -= BackButtonActions;
        }

        public override void BackButtonActions()
        {
            DebugLogger.Log("back button on " + SceneType);
            NavigationService.Navigate(new MapNavigationArgs(LevelsStorage.Instance.MaxOpenedLevel));
        }

        private void StartLevel(int levelNumber)
        {
            if (UserStorage.Instance.Energy.TotalValue <= 0)
            {
                var popupBuyEnergy = UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy, true, false);
                popupBuyEnergy.Initialize(levelNumber);
                return;
            }

            var popupLoadOut = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, false);
            popupLoadOut.Initialize(levelNumber, true);
        }
    }
}
