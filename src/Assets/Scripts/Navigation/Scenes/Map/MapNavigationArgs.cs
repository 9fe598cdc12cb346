namespace Assets.Scripts.Navigation.Scenes.Map
{
    /// <summary>
    /// Args of a navigation to the map: the level just played (the map scrolls to it and moves the
    /// avatar from it), the level to start at once (a restart or the next level: the map opens
    /// its loadout), and whether the level just played opened a new one.
    /// </summary>
    public class MapNavigationArgs : NavigationArgs
    {
        public MapNavigationArgs(int lastPlayedLevel)
        {
            LastPlayedLevel = lastPlayedLevel;
        }

        public MapNavigationArgs(int lastPlayedLevel, bool isNewLevelOpened)
        {
            LastPlayedLevel = lastPlayedLevel;
            IsNewLevelOpened = isNewLevelOpened;
        }

        public MapNavigationArgs(int lastPlayedLevel, int levelToStart, bool isNewLevelOpened)
        {
            LastPlayedLevel = lastPlayedLevel;
            LevelToStart = levelToStart;
            IsNewLevelOpened = isNewLevelOpened;
        }

        public override SceneType SceneType
        {
            get { return SceneType.Map; }
        }

        public int? LastPlayedLevel { get; private set; }

        /// <summary>
        /// Null when no level is to start on arrival.
        /// </summary>
        public int? LevelToStart { get; private set; }

        public bool IsNewLevelOpened { get; private set; }
    }
}
