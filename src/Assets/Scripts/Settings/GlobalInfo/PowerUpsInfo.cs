namespace Assets.Scripts.Settings.GlobalInfo
{
    /// <summary>
    /// From which level (counted from 0) each power-up can be made by matching, and from which
    /// level two power-ups can be combined.
    /// </summary>
    public class PowerUpsInfo
    {
        public int CreateBombLevel { get; set; }

        public int CreateArrowLevel { get; set; }

        public int CreatePrismLevel { get; set; }

        public int PowerUpsComboLevel { get; set; }
    }
}
