using Assets.Scripts.Navigation.Scenes;

namespace Assets.Scripts.Navigation
{
    /// <summary>
    /// Args of a navigation to the daily event scene: the event level to open on arrival (null
    /// for none), and whether the player comes back from passing that level.
    /// </summary>
    public class DailyEventNavigationArgs : NavigationArgs
    {
        public DailyEventNavigationArgs()
        {
        }

        public DailyEventNavigationArgs(int? levelNumber)
        {
            LevelNumber = levelNumber;
        }

        public DailyEventNavigationArgs(int? levelNumber, bool isLevelPassed)
        {
            LevelNumber = levelNumber;
            IsLevelPassed = isLevelPassed;
        }

        public override SceneType SceneType
        {
            get { return SceneType.DailyEvent; }
        }

        public int? LevelNumber { get; private set; }

        public bool IsLevelPassed { get; private set; }
    }
}
