/*
 * Holds two flags and an attempt count. Default returns a new instance with Enabled false and
 * Attemps 0, and IsWorked keeps the bool default of false.
 */
namespace Assets.Scripts.GameData
{
    public class ACSSettings
    {
        public int Attemps;
        public bool Enabled;
        public bool IsWorked;

        public static ACSSettings Default
        {
            get
            {               
                var settings = new ACSSettings();
                settings.SetDefaultData();

                return settings;                
            }
        }

        void SetDefaultData()
        {
            Enabled = false;
            Attemps = 0;
        }
    }
}
