using System;
using Assets.Scripts.Server.Store.Discounts;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop
{
    /// <summary>
    /// Shows the time left of a timed offer (a sale, a deal, the no-ads offer) on its label as
    /// hours:minutes:seconds, for example "23:05:09". When the time runs out it calls its owner's
    /// callback once; the owner decides whether to hide it or start it again.
    /// </summary>
    public class SaleTimerView : MonoBehaviour
    {
        [SerializeField]
        private UILabel _label;

        private TimeInterval _time;

        private Action _timeEndCallback;

        public void Initialze(TimeInterval time, Action timeEndCallback)
        {
            _time = time;
            _timeEndCallback = timeEndCallback;
            UpdateTime();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        private void Update()
        {
            if (_time != null)
            {
                UpdateTime();
            }
        }

        private void UpdateTime()
        {
            TimeSpan timeLeft = _time.EndTime - DateTime.Now;
            if (timeLeft > TimeSpan.Zero)
            {
                _label.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
                return;
            }

            _label.text = "00:00:00";

            // Cleared first: the callback may start the timer again with a new time.
            Action callback = _timeEndCallback;
            _time = null;
            _timeEndCallback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
