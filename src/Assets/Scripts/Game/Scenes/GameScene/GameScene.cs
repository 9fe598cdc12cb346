using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials;

namespace Assets.Scripts.Game.Scenes.GameScene
{
    /// <summary>
    /// Game scene entry point. Navigated to with the level to play (the loadout's play button), it
    /// builds the level: GameManager loads the level data and sets up the grid, the board
    /// supervisor with its workers, the level target and the HUD the target drives; then the
    /// level starts (one energy and one attempt) and its tutorial, if it has one, is shown. Leaving
    /// the scene tears the level down so the next level starts fresh. The back button opens the
    /// pause popup.
    /// </summary>
    class GameScene : BaseScene
    {
        public override SceneType SceneType
        {
            get { return SceneType.Game; }
        }

        public override void OnNavigatedTo(NavigationArgs args)
        {
            var gameArgs = (GameNavigationArgs) args;

            var gameManager = GameManager<BaseGameObject>.InitInstance(gameArgs.LevelNumber, gameArgs.IsDailyEventLevel);
            gameManager.StartToPlay();

            // The tutorial is up before the board's splash screen ends, so the level target sees
            // it when the game starts and keeps the pause and moves buttons blocked.
            TutorialManager.Instance.ShowTutorial(gameManager.CurrentLevelData);
        }

        public override void OnNavigatedFrom()
        {
            UnitySingleton<BackButtonManager>.Instance.BackButtonAction -= BackButtonActions;

            GameManager<BaseGameObject>.Instance.DestroyInstance();
        }

        /// <summary>
        /// Opens the pause popup as the HUD's pause button does, HUD buttons blocked until it
        /// closes, unless a popup is already open.
        /// </summary>
        public override void BackButtonActions()
        {
            DebugLogger.Log("back button on " + SceneType);
            if (UIManager.Instance.IsOpenedPopups)
            {
                return;
            }

            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(true);
            UIManager.Instance.CreateNewUIElement<PopupPause>(UIElementType.Pause);
        }
    }
}
