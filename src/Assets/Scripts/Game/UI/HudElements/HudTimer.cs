/*
 * Counts a time limit down from the seconds given to Init and shows it as minutes:seconds in a
 * label. Update does nothing before Launch or while paused. Otherwise it adds up frame time, and
 * once at least 0.9 seconds have built up it subtracts the whole amount from the time left. It
 * then fires OnTick and redraws, and at zero or below it fires OnTimeOut and calls Reset.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements
{
    public class HudTimer : MonoBehaviour
    {
        const float _updateFrequency = 0.9f;
        const string textPattern = "{0}:{1}";

        float _currentTimeElapsed = 0;
        float _commonTimeElapsed = 0;
        float _time = 0;
        bool _isEnable = false;
        bool _isPaused = false;

        [SerializeField]
        UILabel _timeView;

        /// <summary>
        /// Both properties cast before dividing, so 125.7 seconds shows as 2:5, with no zero
        /// padding, and a small negative remainder shows as 0:0.
        /// </summary>
        public int Mins { get { return (int)_time / 60; } }
        public int Secs { get { return (int)_time % 60; } }

        public Action OnTick;
        public Action OnTimeOut;

        public void Init(float sec)
        {
            _time = sec;
            UpdateTimerView();
        }

        public void Launch()
        {
            _isEnable = true;
        }

        /// <summary>
        /// Keeps _time as it is, so TimeIsOver stays true after a timeout until Init runs again.
        /// </summary>
        public void Reset()
        {
            _isEnable = false;
            _currentTimeElapsed = 0;
            _commonTimeElapsed = 0;
        }

        public void Pause()
        {
            _isPaused = true;
        }

        public void Resume()
        {
            _isPaused = false;
        }

        void Update()
        {
            if (!_isEnable || _isPaused)
            {
                return;
            }

            _currentTimeElapsed += Time.deltaTime;

            if (_currentTimeElapsed >= _updateFrequency)
            {
                _time = _time - _currentTimeElapsed;
                _currentTimeElapsed = 0;

                if (OnTick != null)
                {
                    OnTick();
                }

                UpdateTimerView();
                
                if (_time <= 0)
                {
                    if (OnTimeOut != null)
                    {
                        OnTimeOut();
                    }

                    Reset();
                }
            }
        }

        void UpdateTimerView()
        {
            _timeView.text = string.Format(textPattern, Mins, Secs);
        }

        public bool TimeIsOver()
        {
            return _time <= 0;
        }
    }
}
