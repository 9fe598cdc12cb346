/*
 * Decides when to open the rate-the-app popup. A popup is due when the app is not rated yet and
 * the highest opened level is at least 10 past the level where the popup was last shown.
 * ShowPopupIfNeeded also requires fewer than 5 recorded showings and permission from the auto-show
 * helper. When all of these hold, it creates the popup and registers it with that helper.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// Class which consists logic for rate App
    /// </summary>
    public class RateItController : UnitySingleton<RateItController>
    {
        #region Properies

        public bool IsShowRateNeeded
        {
            get
            {
                // A stored level of 0 counts as -1, so with nothing recorded the popup is due from
                // MaxOpenedLevel 9, since 9 - (-1) = 10. With 12 stored, it becomes due at 22.
                var lastRateItShowLvl = AppSettings.Instance.LastRateItShowLevel == 0
                    ? -1
                    : AppSettings.Instance.LastRateItShowLevel;

                return !AppSettings.Instance.IsRated &&
                       LevelsStorage.Instance.MaxOpenedLevel - lastRateItShowLvl >= 10;
            }
        }

        #endregion Properies

        #region Public methods

        public void ShowPopupIfNeeded()
        {
            // Returns without showing anything when the popup is not due, has reached 5 showings,
            // or the helper blocks auto-shown popups.
            if (!IsShowRateNeeded || AppSettings.Instance.RateCounter >= 5
                || !PopupsAutoShowHelper.Instance.CanShowPopup())
            {
                return;
            }

            UIManager.Instance.CreateNewUIElement<PopupRateIt>(UIElementType.RateIt);
            PopupsAutoShowHelper.Instance.RegisterPopup(UIElementType.RateIt);
        }

        #endregion  Public methods
    }
}
