/*
 * Counts collected captured dragonlings against the target number from LevelData.TargetLevel and
 * reports the level as won when the count reaches it. Init resets the counter, loads scoring,
 * energy and the move or time limit, sets up the HUD, subscribes and prepares the objective hint.
 * Each collection event for a CapturedDragonling bumps the counter, runs the hint check, refreshes
 * the progress bar and awards an objective bonus. When the target is hit, listeners are notified,
 * UnSubscribe is called, the timer is paused on timed levels and MovesLeft is set to Moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	internal class CapturedDragonlingsLevelTarget : BaseLevelTarget
	{
		private CapturedDragonlingsLevelTargetBar _levelTargetBar;

		public int TargetDragonlingsAmount { get; private set; }

		public int CurrentDragonlingsAmount { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				// Clamped at zero, so with a target of 4 and 6 collected the report is 0 rather
				// than -2.
				var remainedDragonlingsAmount = Math.Max(TargetDragonlingsAmount - CurrentDragonlingsAmount, 0);

				result.Add("remained_dragonlings", remainedDragonlingsAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			CurrentDragonlingsAmount = 0;
			TargetDragonlingsAmount = data.TargetLevel;

			InitScoresForStars(data);

			PlayerEnergy = data.PlayerHp;
			MaxPlayerEnergy = PlayerEnergy;

			LevelRestriction = data.RestrictionType;
			Moves = data.RestrictionValue;
			Seconds = data.RestrictionValue;

			InitHudController(data);
			Subscribe();

			InitDragonWorker();
			
			UnitySingleton<LevelObjectiveHint>.Instance.InitObjectiveHint(data);

			InitStartPlayerProperties();
		}

		public override void InitHudControllerElements()
		{
			HudController.addLevelTargetBar(LevelTargetEnum.CapturedDragonling);

			// Process writes to this bar on every counted dragonling, so this method must run
			// before collection events are handled.
			_levelTargetBar = (CapturedDragonlingsLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(CurrentDragonlingsAmount, TargetDragonlingsAmount);

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.CapturedDragonling));

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;

				if (gemObjectType == ObjectTypeEnum.CapturedDragonling)
				{
					CurrentDragonlingsAmount++;

					UnitySingleton<LevelObjectiveHint>.Instance.IsNeedShowObjectiveHintDragon(CurrentDragonlingsAmount);

					_levelTargetBar.UpdateProgressBarView(CurrentDragonlingsAmount, TargetDragonlingsAmount);

					AddObjectiveBonus();

					if (IsTargetReached())
					{
						if (OnTargetReached != null)
						{
							OnTargetReached();
						}

						// Listeners are notified before UnSubscribe; base.Process below still runs
						// for this same event.
						UnSubscribe();
						if (LevelRestriction == LevelRestrictionEnum.Time)
						{
							HudController.Timer.Pause();
						}
						MovesLeft = Moves;
					}
				}
			}

			base.Process(sender, e);
		}

		public override bool IsTargetReached()
		{
			if (CurrentDragonlingsAmount >= TargetDragonlingsAmount)
			{
				return true;
			}

			return false;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();
			StartObjectives.Add("start_dragonlings", TargetDragonlingsAmount);
		}
	}
}
