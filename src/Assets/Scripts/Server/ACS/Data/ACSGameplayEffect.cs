namespace Assets.Scripts.Server.ACS.Data
{
    /// <summary>
    /// One stage of the ACS adjustment of a level's move limit: the moves it adds (negative to take
    /// away), and whether the later stages still apply after it.
    /// </summary>
    internal class ACSGameplayEffect
    {
        public ACSGameplayEffect(float movesDelta, bool otherEffectsEnabled = true)
        {
            MovesDelta = movesDelta;
            OtherEffectsEnabled = otherEffectsEnabled;
        }

        public float MovesDelta { get; private set; }

        /// <summary>
        /// False when this stage decides the adjustment alone, so the stages after it are skipped.
        /// </summary>
        public bool OtherEffectsEnabled { get; private set; }

        public override string ToString()
        {
            return string.Format("MovesDelta: {0}, OtherEffectsEnabled: {1}", MovesDelta, OtherEffectsEnabled);
        }
    }
}
