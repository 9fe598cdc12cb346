/*
 * Shows a countdown for a found treasure and tells HiddenTreasureStorage when it runs out.
 * Initialize sets the remaining seconds, starts the timer and activates the button. Update then
 * subtracts elapsed time in batches of about 0.2 s and redraws the label.
 */
using System;
using Assets.Scripts.Server.HiddenTreasure;
using UnityEngine;

namespace Assets.Scripts.HiddenTreasure
{
	public class ButtonFoundHiddenTreasure : MonoBehaviour
	{
		[SerializeField]
		private UILabel _timeLeft;
        const float _timerUpdateDuration = 0.2f;

		private bool _needUpdateTimer;
		private float _deltaTime;
		private float _timeLeftSeconds;

        
		public void Initialize(float timeLeft)
		{
			_timeLeftSeconds = timeLeft;
		    StartTimer();
            SetTimerView(_timeLeftSeconds);
			gameObject.SetActive(true);
		}

		void StartTimer()
		{
			_needUpdateTimer = true;
		}

		void StopTimer()
		{
			_needUpdateTimer = false;
		}

		void SetTimerView(float seconds)
		{
			TimeSpan timespan = TimeSpan.FromSeconds(seconds);
            string lifeTime=null;
            // With a day or more left, the label reads days:hours:minutes, and otherwise it reads
            // hours:minutes:seconds. For example, 3725 s shows 01:02:05.
            if (timespan.Days!=0)
            {
                lifeTime = String.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Days, timespan.Hours, timespan.Minutes);
            }
            else
            {
                lifeTime = String.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours + timespan.Days * 24, timespan.Minutes, timespan.Seconds);
            }
			
			_timeLeft.text = lifeTime;
		}

		void Update()
		{
			if (_needUpdateTimer)
			{
				if (_timeLeftSeconds > 0)
				{
                    _deltaTime += Time.deltaTime;
                    if (_deltaTime >= _timerUpdateDuration)
                    {
                        _timeLeftSeconds -= _deltaTime;
                        _deltaTime = 0.0f;
                        SetTimerView(_timeLeftSeconds);
                    }
				}
				else
				{
					// Fires once, after which the timer stops. A start value of zero or less
					// expires on the first active frame.
					HiddenTreasureStorage.Instance.OnTreasureExpiredAction();
					StopTimer();
				}
			}
		}
	}
}
