/*
 * Debug popup that writes the fields of ACSDebugData into one multiline label through a template
 * with ten numbered placeholders.
 */
using Assets.Scripts.Server.ACS.Data;
using Assets.Scripts.Settings.GlobalInfo;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupACSDebug : PopupBase
    {
        private const string DebugDataTemplate = "Base Turns: {0}\nNew Turns: {1}\nSpeed: {2}\nActivity status: {3}\nActivity bonus levels: {4}\nMoneyPay class: {5}\nACS Enabled: {6}\nIs ACS level: {7}\nAvailable Attempts: {8}\nUser Attempts: {9}";

        [SerializeField]
        private UILabel _textLabel;

        public void Initialize(ACSDebugData debugData)
        {
            // Arguments fill placeholders 0 to 9 in order, so their sequence must match the
            // template. Both turn counts show "n/a" below GlobalInfo.LimitedMovesLevel: with that
            // set to 10, level 5 shows "n/a" and level 12 shows the numbers.
            _textLabel.text = string.Format(DebugDataTemplate, 
                debugData.LevelNumber < GlobalInfo.Instance.LimitedMovesLevel ? "n/a" : debugData.BaseTurns.ToString(), 
                debugData.LevelNumber < GlobalInfo.Instance.LimitedMovesLevel ? "n/a" : debugData.NewTurns.ToString(),
                debugData.SpeedFloat,
                debugData.ActivityStatus,
                debugData.ActivityBonusLevels,
                debugData.MoneyPayClass,
                debugData.ACSEnabled,
                debugData.IsACSLevel,
                debugData.AvailableAttemps,
                debugData.UserAttemps);
        }
    }
}
