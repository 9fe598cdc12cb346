namespace Assets.Scripts.Progress.Levels
{
    /// <summary>
    /// Which level's progress LevelsStorage has just stored, and whether it was the level's first
    /// win.
    /// </summary>
    internal class LevelProgressUpdateArgs
    {
        public LevelProgressUpdateArgs(int levelNumber, bool isFirstWin)
        {
            LevelNumber = levelNumber;
            IsFirstWin = isFirstWin;
        }

        public int LevelNumber { get; private set; }

        public bool IsFirstWin { get; private set; }
    }
}
