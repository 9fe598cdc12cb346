/*
 * Counts fed dragonlings, which arrive as objects of type Dragonling in collection events, against
 * LevelData.TargetLevel. Init resets the counter, loads scoring, energy and the move or time
 * limit, builds the HUD, subscribes and prepares the objective hint. Process then bumps the
 * counter for each dragonling, runs the hint check, redraws the bar and adds an objective bonus.
 * On reaching the target it notifies listeners, unsubscribes, pauses the timer on timed levels and
 * sets MovesLeft to Moves.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	public class FeedDragonlingsLevelTarget : BaseLevelTarget
	{
		private FeedDragonlingsLevelTargetBar _levelTargetBar;

		public int TargetDragonlingAmount { get; private set; }
		public int CurrentDragonlingAmount { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				// Clamped at zero: a target of 3 with 5 fed reports 0, not -2.
				var remainedDragonlingAmount = Math.Max(TargetDragonlingAmount - CurrentDragonlingAmount, 0);

				result.Add("remained_dragonlings", remainedDragonlingAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			CurrentDragonlingAmount = 0;
			TargetDragonlingAmount = data.TargetLevel;

			InitScoresForStars(data);

			PlayerEnergy = data.PlayerHp;
			MaxPlayerEnergy = PlayerEnergy;

			LevelRestriction = data.RestrictionType;
			// One RestrictionValue serves as both the move limit and the second limit;
			// LevelRestriction picks which is in force.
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
			HudController.addLevelTargetBar(LevelTargetEnum.FeedDragonlings);

			// Process updates this bar on every counted dragonling, so this method must run before
			// collection events arrive.
			_levelTargetBar = (FeedDragonlingsLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(CurrentDragonlingAmount, TargetDragonlingAmount);

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.FeedDragonlings));

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;

				if (gemObjectType == ObjectTypeEnum.Dragonling)
				{
					CurrentDragonlingAmount++;

					UnitySingleton<LevelObjectiveHint>.Instance.IsNeedShowObjectiveHintDragon(CurrentDragonlingAmount);   

					_levelTargetBar.UpdateProgressBarView(CurrentDragonlingAmount, TargetDragonlingAmount);

					AddObjectiveBonus();

					if (IsTargetReached())
					{
						if (OnTargetReached != null)
						{
							OnTargetReached();
						}

						// base.Process below still runs for this event after UnSubscribe.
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
			if (CurrentDragonlingAmount >= TargetDragonlingAmount)
			{
				return true;
			}

			return false;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();
			StartObjectives.Add("start_dragonlings", TargetDragonlingAmount);
		}
	}
}
