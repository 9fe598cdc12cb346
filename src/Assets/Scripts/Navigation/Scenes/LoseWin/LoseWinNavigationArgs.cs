using Assets.Scripts.GameData;
using Assets.Scripts.Server.Rating;

namespace Assets.Scripts.Navigation.Scenes.LoseWin
{
    /// <summary>
    /// The outcome of a finished level that the win and lose popups show: the level, its result,
    /// whether it opened a new level, whether the player's place in the level rating improved, and
    /// the rating of the friend the player passed (null when none was passed).
    /// </summary>
    public class LoseWinNavigationArgs : NavigationArgs
    {
        public LoseWinNavigationArgs(LevelData levelData, LevelResult levelResult)
            : this(levelData, levelResult, false)
        {
        }

        public LoseWinNavigationArgs(LevelData levelData, LevelResult levelResult, bool isNewLevelOpened)
            : this(levelData, levelResult, isNewLevelOpened, false, null)
        {
        }

        public LoseWinNavigationArgs(LevelData levelData, LevelResult levelResult, bool isNewLevelOpened, bool isNewUserPosition, RatingData passedUserData)
        {
            LevelData = levelData;
            LevelResult = levelResult;
            IsNewLevelOpened = isNewLevelOpened;
            IsNewUserPosition = isNewUserPosition;
            PassedUserData = passedUserData;
        }

        public override SceneType SceneType
        {
            get { return SceneType.LoseWin; }
        }

        public LevelData LevelData { get; private set; }

        public LevelResult LevelResult { get; private set; }

        public bool IsNewLevelOpened { get; private set; }

        public bool IsNewUserPosition { get; private set; }

        public RatingData PassedUserData { get; private set; }
    }
}
