/*
 * Static facade between game code and UCPController. Calls go straight through to the controller,
 * and the controller's results come back here as static events. The static constructor runs the
 * first time any member is used; it subscribes to each controller event once and re-raises it
 * through the matching On method. Subscribers never need a reference to the controller, and they
 * can attach before any request is made.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.UnityCrossPromo.Actions;
using Assets.UnityCrossPromo.Scripts;
using Assets.UnityCrossPromo.Scripts.Parameters;

namespace Assets.UnityCrossPromo.Scripts
{
	public static class UCPBinding
	{


		public delegate void UCPBindingEmptyDelegate();
		/// <summary>
		/// Carries a loyalty value and an unchecked loyalty value. XCoinsHandler stores the first
		/// as its total and passes both to UserStorage synchronization.
		/// </summary>
		public delegate void UCPControllerLoyaltyDelegate(int number, int uncheckedLoyalty);
		public delegate void UCPBindingActionsDelegate(UCPAction[] actions);
		public delegate void UCPBindingActionDelegate(UCPAction action);
		public delegate void UCPBindingMessageNumberDelegate(string message, float number);
		public delegate void UCPBindingMessageDelegate(string message);
		public delegate void UCPBindingNumberDelegate(int number);

		public static event UCPBindingEmptyDelegate UnknownPlatform;
		/// <summary>
		/// XCoinsHandler subscribes here to replace its coin total.
		/// </summary>
		public static event UCPControllerLoyaltyDelegate LoyaltySuccess;
		public static event UCPBindingActionsDelegate ActionsGot;
		public static event UCPBindingActionDelegate ActionGot;
		public static event UCPBindingMessageNumberDelegate LevelCompleted;
		public static event UCPBindingMessageDelegate ProfileMerged;
		public static event UCPBindingMessageDelegate CrosspromoRequestRcNotZero;
		public static event UCPBindingMessageDelegate CrosspromoRequestFailed;

		static UCPBinding()
		{
			// Each lambda calls the matching On method so the event is re-raised from this class.
			// These subscriptions are never removed in the code here.
			UCPController.Instance.UnknownPlatform += () => { OnUnknownPlatform(); };

			UCPController.Instance.LoyaltySuccess += (number, uncheckedLoyalty) => { OnLoyaltySuccess(number, uncheckedLoyalty); };
			UCPController.Instance.ActionsGot += (actions) => { OnActionsGot(actions); };
			UCPController.Instance.ActionGot += (action) => { OnActionGot(action); };
			UCPController.Instance.LevelCompleted += (message, number) => { OnLevelCompleted(message, number); };
			UCPController.Instance.ProfileMerged += (message) => { OnProfileMerged(message); };
			UCPController.Instance.CrosspromoRequestRcNotZero += (message) => { OnCrosspromoRequestRcNotZero(message); };
			UCPController.Instance.CrosspromoRequestFailed += (message) => { OnCrosspromoRequestFailed(message); };
		}

		static void OnUnknownPlatform()
		{
			// The local copy keeps the null check and the call on the same delegate list, even if
			// a subscriber detaches in between.
			var handler = UnknownPlatform;
			if (handler != null)
			{
				handler();
			}
		}

		static void OnLoyaltySuccess(int number, int uncheckedLoyalty)
		{
			var handler = LoyaltySuccess;
			if (handler != null)
			{
				handler(number, uncheckedLoyalty);
			}
		}

		static void OnActionsGot(UCPAction[] actions)
		{
			var handler = ActionsGot;
			if (handler != null)
			{
				handler(actions);
			}
		}

		static void OnActionGot(UCPAction action)
		{
			var handler = ActionGot;
			if (handler != null)
			{
				handler(action);
			}
		}

		static void OnLevelCompleted(string message, float number)
		{
			var handler = LevelCompleted;
			if (handler != null)
			{
				handler(message, number);
			}
		}

		static void OnProfileMerged(string message)
		{
			var handler = ProfileMerged;
			if (handler != null)
			{
				handler(message);
			}
		}

		static void OnCrosspromoRequestRcNotZero(string message)
		{
			var handler = CrosspromoRequestRcNotZero;
			if (handler != null)
			{
				handler(message);
			}
		}

		static void OnCrosspromoRequestFailed(string message)
		{
			var handler = CrosspromoRequestFailed;
			if (handler != null)
			{
				handler(message);
			}
		}


		#region Binding method

		/// <summary>
		/// Each method below forwards straight to UCPController.Instance. Only
		/// GetCrosspromoActionsListUrl and ChooseAnnouncementAction return a value.
		/// </summary>
		public static void SetAuthorizationData(string uid, bool anonymous)
		{
			UCPController.Instance.SetAuthorizationData(uid, anonymous);
		}

		public static void SetAnnouncementActions(List<UCPAnnouncementAction> announcementActions)
		{
			UCPController.Instance.SetAnnouncementActions(announcementActions);
		}

		public static void StartTimer()
		{
			UCPController.Instance.StartTimer();
		}

		public static string GetCrosspromoActionsListUrl(string getParams)
		{
			return UCPController.Instance.GetCrosspromoActionsListUrl(getParams);
		}

		public static void OpenCrosspromoActionsList(string getParams)
		{
			UCPController.Instance.OpenCrosspromoActionsList(getParams);
		}

		/// <summary>
		/// XCoinsHandler calls this in Initialize, right after it subscribes to LoyaltySuccess.
		/// </summary>
		public static void GetLoyalty()
		{
			UCPController.Instance.GetLoyalty();
		}

		/// <summary>
		/// CrossPromoManager calls this each time the app regains focus.
		/// </summary>
		public static void GetActions()
		{
			UCPController.Instance.GetActions();
		}

		public static void ReadAction( string actionID )
		{
			UCPController.Instance.ReadAction(actionID);
		}

		/// <summary>
		/// Called by CrossPromoManager on focus changes and after a delay.
		/// </summary>
		public static void SynchronizeLoyalty()
		{
			UCPController.Instance.SynchronizeLoyalty();
		}

		/// <summary>
		/// Used by XCoinsHandler.ChangeLoyalty. The game's total changes only when LoyaltySuccess
		/// reports back, not here.
		/// </summary>
		public static void ChangeLoyalty(int loyalty)
		{
			UCPController.Instance.ChangeLoyalty(loyalty);
		}

		/// <summary>
		/// CrossPromoManager passes a level number that is already one above the finished level.
		/// </summary>
		public static void LevelComplete(LevelCompleteParameters parameter)
		{
			UCPController.Instance.LevelComplete(parameter);
		}

		public static void MultipleLevelComplete(LevelCompleteParameters[] parameters)
		{
			UCPController.Instance.MultipleLevelComplete(parameters);
		}

		public static void MergeProfile(string uid)
		{
			UCPController.Instance.MergeProfile(uid);
		}

		public static UCPAnnouncementAction ChooseAnnouncementAction()
		{
			return UCPController.Instance.ChooseAnnouncementAction();
		}

		#endregion


	}
}
