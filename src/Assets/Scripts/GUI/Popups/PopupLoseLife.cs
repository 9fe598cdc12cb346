/*
 * Shows the confirmation that leaving or restarting a level costs a life. InitPopup must run
 * first: it stores the navigation arguments, sets the title and message for a restart or a quit,
 * and shows or hides the native ad panel. Opening the popup pauses the game. Confirming records
 * the level as an unfinished loss, closes the pause popup and this popup, and then navigates.
 * Cancel and close only dismiss the popup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress;
using Assets.Scripts.Progress.User;
using Assets.Scripts.PubNative;
using Assets.Scripts.PubNative.View;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Shared;
using SmartLocalization;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupLoseLife : PopupBase
	{
		// Fields
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private UILabel _labelButtonOk;
		[SerializeField] private UILabel _labelButtonCancel;
		[SerializeField] private UILabel _messageLabel;

		[SerializeField] private PubNativePanelView _pubNativePanel;

		/// <summary>
		/// Set by InitPopup and read again by OkClickCommand for navigation.
		/// </summary>
		private MapNavigationArgs _args;

		
		// Methods
		private void GetText(bool restart)
		{
			// A restart and a quit share the same buttons but use different title and message
			// keys.
			if (restart)
			{
				_titleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeRestartTitle");
				_messageLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeRestartMessage");
			}
			else
			{
				_titleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeQuitTitle");
				_messageLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeQuitMessage");
			}

			_labelButtonOk.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeButtonOk");
			_labelButtonCancel.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseLifeButtonCancel");
		}

		public void InitPopup(MapNavigationArgs args)
		{
			_args = args;
			// A LevelToStart value means the player is restarting a level; without one, they are
			// quitting.
			GetText(args.LevelToStart.HasValue);

			// The ad decision uses the pause screen placement and the last played level from the
			// arguments.
			if (PlatformServices.PlatformServices.Instance.NeedShowPubNativeAd(PubNativeAdLocation.PauseScreen, _args.LastPlayedLevel.Value))
			{
				_pubNativePanel.Show();
			}
			else
			{
				_pubNativePanel.Hide();
			}
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();
			// Replaces the whole command table instead of adding to it, so any entries the base
			// class made are dropped. Cancel and close share one handler.
			Commands = new Dictionary<string, ICommandUI>
			{
				{"CloseButton", new SimpleActionClickCommand(CloseClickCommand)},
				{"CancelButton", new SimpleActionClickCommand(CloseClickCommand)},
				{"OkButton", new SimpleActionClickCommand(OkClickCommand)}
			};
		}

		protected override void FillUIElementsInfo()
		{
			// The game stays paused while the popup is open; this popup does not unpause it.
			GameManager<BaseGameObject>.Pause (true);
		}

		private void OkClickCommand()
		{
			// The level end is logged before the popup checks whether InitPopup has run.
			LevelResult result = LogLevelEnd();
			if (_args == null)
			{
				throw  new NotImplementedException("Not call InitPopup metod");
			}

			// The pause popup that led here is closed first, so neither popup remains after
			// navigation.
			var pausePopup = UIManager.Instance.GetUiElement<PopupPause>();
			pausePopup.Close();

			Close();
			// Daily event levels go through their own navigation arguments, built from
			// LevelToStart; other levels reuse the stored arguments.
			if (result.IsDailyEventLevel)
			{
				NavigationService.Navigate(new DailyEventNavigationArgs(_args.LevelToStart));
			}
			else
			{
				NavigationService.Navigate(_args);
			}
		}

		private void CloseClickCommand()
		{
			Close();
		}

	    public override void Close()
        {
            // The close sound plays before the base close, and both the OK and cancel paths pass
            // through here.
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            base.Close();
        }

        private LevelResult LogLevelEnd()
		{
			var currentLevelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;

			var sc = Scorer<BaseGameObject>.Instance;

			// The result is always a loss that did not finish, and it captures moves, health and
			// objectives as they were when the player left.
			var result = new LevelResult
			{
				IsWin = false,
				IsFinished = false,
				TimeOnLevel = (int) (DateTime.Now - GameManager<BaseGameObject>.Instance.LevelStartTime).TotalSeconds,
				Score = sc.TotalScoreCount,
				Stars = sc.Stars,
				
				MovesLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.Moves,
				MovesBought = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MovesBought,
				BoostsUsed = (CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerBoosts>() as WorkerBoosts).BoostsUsed,
				HealthLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.PlayerEnergy,
				ObjectivesLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.ObjectivesRemaining,
				StartObjectives = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartObjectives,
				StartMoves = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartMoves,
				StartHealth = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartHealth,

				IsDailyEventLevel = DailyEventManager.Instance.IsDailyEventLevelAvailable(currentLevelData.LevelNumber) && currentLevelData.IsDailyEventLevel,
			};

			// Sends the level data and the result to the platform services, and then returns the
			// result so the caller can pick a navigation target.
			PlatformServices.PlatformServices.Instance.LogLevelEndEvent(currentLevelData, result);
			return result;
		}
	}
}
