using System;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Notifications
{
    /// <summary>
    /// Reminds the player of the game while it is not played: when energy is full again, after one
    /// and three days away, and 12, 3 and 1 hours before the running deal or daily event ends. The
    /// notifications are scheduled when the game goes to the background and cancelled when it comes
    /// back, and only while the player has them turned on (the default).
    /// </summary>
    public class NotificationsManager : UnitySingleton<NotificationsManager>
    {
        #region Fields

        private const string NotificationsActivatedKey = "notifications_activated";

        private static readonly int[] HaveNotPlayedDays = { 1, 3 };
        private static readonly int[] HoursBeforeEnd = { 12, 3, 1 };

        private bool _isNotificationsActivated = true;

        #endregion

        #region Methods

        /// <summary>
        /// Reads the player's choice; the player is in the game now, so nothing stays scheduled.
        /// </summary>
        public void Initialize()
        {
            _isNotificationsActivated = PlayerPrefs.GetInt(NotificationsActivatedKey, 1) == 1;
            LocalNotification.ClearNotifications();
        }

        public bool IsNotificationsActivated()
        {
            return _isNotificationsActivated;
        }

        /// <summary>
        /// Turning notifications off also cancels the ones scheduled.
        /// </summary>
        public void SetNotificationsActivated(bool isActivated)
        {
            _isNotificationsActivated = isActivated;
            PlayerPrefs.SetInt(NotificationsActivatedKey, isActivated ? 1 : 0);
            PlayerPrefs.Save();

            if (!isActivated)
            {
                LocalNotification.ClearNotifications();
            }
        }

        /// <summary>
        /// Schedules every notification that applies from now on, in place of those scheduled
        /// before; with notifications off, none.
        /// </summary>
        public void ScheduleRemoteNotifications()
        {
            LocalNotification.ClearNotifications();
            if (!_isNotificationsActivated)
                return;

            ScheduleEnergyRefill();
            ScheduleHaveNotPlayed();
            ScheduleBeforeEnd(NotificationType.DailyEvent, GetDailyEventTime(), "KeyNotificationDailyEvent{0}");
            ScheduleBeforeEnd(NotificationType.PackagedDeal, GetPackagedDealTime(), "KeyNotificationPackagedDeal{0}");
        }

        /// <summary>
        /// When the energy is full again: the time to the next unit plus a full restore for each
        /// unit after it.
        /// </summary>
        private void ScheduleEnergyRefill()
        {
            int energy = UserStorage.Instance.Energy.TotalValue;
            if (energy >= EnergyRestoreTimer.MaxEnergy)
                return;

            float seconds = EnergyRestoreTimer.Instance.SecondsForRestore + (EnergyRestoreTimer.MaxEnergy - energy - 1) * EnergyRestoreTimer.RestoreSeconds;
            Schedule(NotificationType.EnergyRefill, 0, TimeSpan.FromSeconds(seconds), "KeyNotificationEnergyRefilled");
        }

        private void ScheduleHaveNotPlayed()
        {
            for (int i = 0; i < HaveNotPlayedDays.Length; i++)
            {
                Schedule(NotificationType.HaveNotPlayFewDays, i, TimeSpan.FromDays(HaveNotPlayedDays[i]), "KeyNotificationHaveNotPlayFewDays" + HaveNotPlayedDays[i]);
            }
        }

        /// <summary>
        /// One notification a mark of HoursBeforeEnd still ahead; nothing without a running offer.
        /// </summary>
        private void ScheduleBeforeEnd(NotificationType type, TimeInterval activeTime, string keyTemplate)
        {
            if (activeTime == null)
                return;

            for (int i = 0; i < HoursBeforeEnd.Length; i++)
            {
                TimeSpan delay = activeTime.EndTime - TimeSpan.FromHours(HoursBeforeEnd[i]) - DateTime.Now;
                if (delay > TimeSpan.Zero)
                {
                    Schedule(type, i, delay, string.Format(keyTemplate, HoursBeforeEnd[i]));
                }
            }
        }

        /// <summary>
        /// The running daily event that is not won yet.
        /// </summary>
        private static TimeInterval GetDailyEventTime()
        {
            DailyEventManager dailyEventManager = DailyEventManager.Instance;
            if (!dailyEventManager.DailyEventAvailable || dailyEventManager.IsDailyEventCompleted)
                return null;

            return dailyEventManager.DailyEvent.ActiveTime;
        }

        private static TimeInterval GetPackagedDealTime()
        {
            PackagedDeal package = PackagedDealsStorage.Instance.GetAvailablePackage();
            return package != null ? package.ActiveTime : null;
        }

        private static void Schedule(NotificationType type, int index, TimeSpan delay, string messageKey)
        {
            int id = (int)type * 10 + index;
            string message = LocalizationManager.Instance.GetTextValue(messageKey);
            LocalNotification.SendNotification(id, (long)delay.TotalSeconds, PlatformBuildSettings.Current.ProductName, message);
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Going to the background schedules the notifications; coming back cancels them.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ScheduleRemoteNotifications();
            }
            else
            {
                LocalNotification.ClearNotifications();
            }
        }

        #endregion
    }
}
