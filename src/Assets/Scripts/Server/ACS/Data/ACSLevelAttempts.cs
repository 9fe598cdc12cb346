using Assets.Scripts.Server.SynchronizedValues;

namespace Assets.Scripts.Server.ACS.Data
{
    /// <summary>
    /// One level's attempts: how many times the player started it while it was the highest opened
    /// level and not yet won, and how many attempts its level file allows.
    /// </summary>
    internal class ACSLevelAttempts
    {
        public ACSLevelAttempts(int userAttempts, int availableAttempts)
        {
            UserAttempts = new SynchronizedIntValue(userAttempts, 0);
            AvailableAttempts = availableAttempts;
        }

        public SynchronizedIntValue UserAttempts { get; private set; }

        public int AvailableAttempts { get; set; }

        /// <summary>
        /// True when both counts are known, so the ratio of allowed to used attempts can be taken.
        /// </summary>
        public bool IsAttemptsData
        {
            get { return UserAttempts.TotalValue > 0 && AvailableAttempts > 0; }
        }
    }
}
