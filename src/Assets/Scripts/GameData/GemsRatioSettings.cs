/*
 * Holds per-colour ratio values, a control flag and a reduce factor. The constructor leaves the
 * ratio table empty and the factor at zero; Default sets five colours to 20 each and the factor to
 * 0.5, with control off.
 */
using System.Collections.Generic;
using Assets.Scripts.Shared;

namespace Assets.Scripts.GameData
{
    public class GemsRatioSettings
    {
        public GemsRatioSettings()
        {
            ColorsRatio = new Dictionary<ColorEnum, int>();
            ControlEnabled = false;
            ReduceFactor = 0f;
        }

        public Dictionary<ColorEnum, int> ColorsRatio { get; private set; }
        public bool ControlEnabled { get; set; }
        public float ReduceFactor { get; set; }

        public static GemsRatioSettings Default
        {
            get
            {
                var settings = new GemsRatioSettings();
                settings.SetDefaultData();

                return settings;
            }
        }

        void SetDefaultData()
        {
            // Replaces the constructor's dictionary; the private setter lets outside code change
            // entries but not swap the table.
            ColorsRatio = new Dictionary<ColorEnum, int>();
            ColorsRatio[ColorEnum.Red] = 20;
            ColorsRatio[ColorEnum.Green] = 20;
            ColorsRatio[ColorEnum.Blue] = 20;
            ColorsRatio[ColorEnum.Yellow] = 20;
            ColorsRatio[ColorEnum.Purple] = 20;
            ReduceFactor = 0.5f;
            ControlEnabled = false;
        }
    }
}
