using Assets.Scripts.Navigation.Scenes;

namespace Assets.Scripts.Navigation
{
    /// <summary>
    /// Args of a navigation to the game scene: the level to play and whether it is played as a
    /// daily event level. The loadout's play button navigates with them.
    /// </summary>
    public class GameNavigationArgs : NavigationArgs
    {
        public GameNavigationArgs(int levelNumber, bool isDailyEventLevel)
        {
            LevelNumber = levelNumber;
            IsDailyEventLevel = isDailyEventLevel;
        }

        public override SceneType SceneType
        {
            get { return SceneType.Game; }
        }

        public int LevelNumber { get; private set; }

        public bool IsDailyEventLevel { get; private set; }
    }
}
