namespace Assets.Scripts.Server.ACS.Data
{
    /// <summary>
    /// What ACS knew and did when the current level was loaded, kept in ACS debug builds for the
    /// debug popup.
    /// </summary>
    internal class ACSDebugData
    {
        public int LevelNumber { get; set; }

        public bool ACSEnabled { get; set; }

        public ACSActivityStatus ActivityStatus { get; set; }

        public int ActivityBonusLevels { get; set; }

        public ACSMoneyPayClass MoneyPayClass { get; set; }

        public float SpeedFloat { get; set; }

        /// <summary>
        /// The level's move limit as the level file gives it.
        /// </summary>
        public int BaseTurns { get; set; }

        /// <summary>
        /// The move limit after the ACS adjustment.
        /// </summary>
        public int NewTurns { get; set; }

        public bool IsACSLevel { get; set; }

        public int AvailableAttemps { get; set; }

        public int UserAttemps { get; set; }
    }
}
