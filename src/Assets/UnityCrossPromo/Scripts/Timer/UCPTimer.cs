/*
 * Pays out coins over play time for up to two timed actions at once, one simple and one extra.
 * AddTimeAction installs them, and StartTimer turns counting on. Each Update then adds frame time
 * to each active counter while the action's date window allows. When a counter reaches its period,
 * it resets to zero and raises TimeActionPerformed with that action's loyalty, which XCoinsHandler
 * adds to the coin total. The lazily created singleton lives on its own GameObject, which is kept
 * across scene loads.
 */
using UnityEngine;
using Assets.UnityCrossPromo.Actions;
using System;

namespace Assets.UnityCrossPromo.Scripts.Timer
{
	public class UCPTimer : MonoBehaviour
	{
		public delegate void UCPTimerNumberDelegate(int number);

		#region Singleton

		private static UCPTimer _instance;
		public event UCPTimerNumberDelegate TimeActionPerformed;

		public static UCPTimer Instance
		{
			get
			{
				// AddComponent runs Awake at once, and Awake stores this component before the
				// assignment here repeats it.
				if (_instance == null)
				{
					var singleton = new GameObject("Singleton: UCPTimer");
					_instance = (UCPTimer)singleton.AddComponent(typeof(UCPTimer));
				}
				return _instance;
			}
		}

		void OnTimeActionPerformed(int number)
		{
			if (TimeActionPerformed != null)
				TimeActionPerformed(number);
		}

		#endregion

		/// <summary>
		/// Set by StartTimer; while it is false, Update does no counting.
		/// </summary>
		private bool _isNoting;

		private float _commonTime;

		#region SimpleTimeAction properties

		private UCPTimeAction _currentSimpleTimeAction;

		private bool _hasSimpleAction;

		/// <summary>
		/// Seconds of counted play time since the last simple payout.
		/// </summary>
		private float _simpleTimeActionTime;

		private float _simpleTimeActionPeriod;

		public int SimpleTimeActionCoins
		{
			get
			{
				if (_currentSimpleTimeAction != null)
					return _currentSimpleTimeAction.Loyalty;
				else
					return 0;
			}
		}

		#endregion

		#region ExtraTimeAction properties

		private UCPTimeAction _currentExtraTimeAction;

		private bool _hasExtraAction;

		private float _extraTimeActionTime;

		private float _extraTimeActionPeriod;

		#endregion

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				// A second copy destroys its own GameObject, so only one timer keeps running.
				Destroy(gameObject);
			}
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (_isNoting)
				NoteTime();
		}

		/// <summary>
		/// Seconds left until the next simple payout. For example, a 60-second period with 45
		/// seconds counted gives 15. The result is 0 when no simple action has been set.
		/// </summary>
		public double GetTimeToNextBatchOfCoins()
		{
			return _simpleTimeActionPeriod - _simpleTimeActionTime;
		}

		public void StartTimer()
		{
			_isNoting = true;
		}

		void StopTimer()
		{
			_isNoting = false;
		}

		void NoteTime()
		{
			if (_hasSimpleAction)
			{
				var now = true;

				// A DateStop of 0 or less means there is no window. Otherwise, time is counted
				// only between DateStart and DateStop, both given in Unix seconds.
				if (_currentSimpleTimeAction.DateStop > 0)
				{
					var timestamp = GetTimestamp();

					if (timestamp < _currentSimpleTimeAction.DateStart
						|| timestamp > _currentSimpleTimeAction.DateStop)
					{
						now = false;
					}
				}

				if (now)
				{
					// Uses scaled frame time. Any overshoot past the period is dropped when the
					// counter resets.
					_simpleTimeActionTime += Time.deltaTime;
					if (_simpleTimeActionTime >= _simpleTimeActionPeriod)
					{
						_simpleTimeActionTime = 0;
						OnTimeActionPerformed(_currentSimpleTimeAction.Loyalty);
					}
				}
			}

			// The extra action has its own counter and period, so both actions can pay out in the
			// same frame.
			if (_hasExtraAction)
			{
				var now = true;

				if (_currentExtraTimeAction.DateStop > 0)
				{
					var timestamp = GetTimestamp();

					if (timestamp < _currentExtraTimeAction.DateStart
						|| timestamp > _currentExtraTimeAction.DateStop)
					{
						now = false;
					}
				}

				if (now)
				{
					_extraTimeActionTime += Time.deltaTime;
					if (_extraTimeActionTime >= _extraTimeActionPeriod)
					{
						_extraTimeActionTime = 0;
						OnTimeActionPerformed(_currentExtraTimeAction.Loyalty);
					}
				}
			}
		}

		public void ClearTimeActions()
		{
			_currentSimpleTimeAction = null;
			_hasSimpleAction = false;

			_currentExtraTimeAction = null;
			_hasExtraAction = false;

			// Only the simple action's counters are reset here; the extra action's period and
			// elapsed time keep their values.
			_simpleTimeActionPeriod = 0;
			_simpleTimeActionTime = 0;
		}

		/// <summary>
		/// Null or empty input clears both actions. Otherwise, each entry replaces the current
		/// action of its kind, and the last entry of a kind wins. The elapsed counter is kept when
		/// the same ID is sent again and reset when the ID changes.
		/// </summary>
		public void AddTimeAction(UCPTimeAction[] actions)
		{
			if (actions != null && actions.Length > 0)
			{
				foreach (var action in actions)
				{
					if (!action.ExtraTime)
					{
						if (_currentSimpleTimeAction != null && _currentSimpleTimeAction.ID != action.ID)
						{
							_simpleTimeActionTime = 0;
						}

						_currentSimpleTimeAction = action;
						_simpleTimeActionPeriod = action.Period;
						_hasSimpleAction = true;

						// With a one-entry list, the given action becomes the only one and the
						// other kind is dropped. With two or more entries, a kind missing from the
						// list keeps its previous action.
						if (actions.Length < 2)
						{
							_hasExtraAction = false;
							_currentExtraTimeAction = null;
						}
					}
					else
					{
						if (_currentExtraTimeAction != null && _currentExtraTimeAction.ID != action.ID)
						{
							_extraTimeActionTime = 0;
						}

						_currentExtraTimeAction = action;
						_extraTimeActionPeriod = action.Period;
						_hasExtraAction = true;

						if (actions.Length < 2)
						{
							_hasSimpleAction = false;
							_currentSimpleTimeAction = null;
						}
					}
				}
			}
			else
			{
				ClearTimeActions();
			}
		}

		long GetTimestamp()
		{
			var now = DateTime.UtcNow;
			// Subtracting DateTime values ignores their kind, so this gives the whole seconds
			// since the Unix epoch from the UTC clock; the cast drops any fraction.
			var epoch = new DateTime(1970, 1, 1);
			var delta = (now - epoch);

			return (long)delta.TotalSeconds;
		}
	}
}
