/*
 * Counts defeated dragons, which arrive as objects of type Dragon in collection events, against
 * LevelData.TargetLevel. Init resets the counter, loads scoring, energy and the move or time
 * limit, builds the HUD, subscribes and prepares the objective hint. Each dragon bumps the
 * counter, triggers the hint check, updates the progress bar and adds an objective bonus. Reaching
 * the target calls UpdateDamage, notifies listeners, unsubscribes, pauses the timer on timed
 * levels and sets MovesLeft to Moves.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	public class DefeatDragonsLevelTarget : BaseLevelTarget
	{
		private DefeatDragonsLevelTargetBar _levelTargetBar;

		public int TargetDragonAmount { get; private set; }
		public int CurrentDragonAmount { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				// Clamped at zero, so a count past the target never reports a negative remainder.
				var remainedDragonsAmount = Math.Max(TargetDragonAmount - CurrentDragonAmount, 0);

				result.Add("remained_dragons", remainedDragonsAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			CurrentDragonAmount = 0;
			TargetDragonAmount = data.TargetLevel;

			InitScoresForStars(data);

			PlayerEnergy = data.PlayerHp;
			MaxPlayerEnergy = PlayerEnergy;

			LevelRestriction = data.RestrictionType;
			// RestrictionValue feeds both Moves and Seconds; LevelRestriction decides which limit
			// applies.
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
			HudController.addLevelTargetBar(LevelTargetEnum.DefeatDragons);

			_levelTargetBar = (DefeatDragonsLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(CurrentDragonAmount, TargetDragonAmount);

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.DefeatDragons));

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;

				if (gemObjectType == ObjectTypeEnum.Dragon)
				{
					CurrentDragonAmount++;

					UnitySingleton<LevelObjectiveHint>.Instance.IsNeedShowObjectiveHintDragon(CurrentDragonAmount);

					_levelTargetBar.UpdateProgressBarView(CurrentDragonAmount, TargetDragonAmount);

					AddObjectiveBonus();

					if (IsTargetReached())
					{
						// UpdateDamage is called first, ahead of the OnTargetReached listeners and
						// the UnSubscribe call.
						UpdateDamage();

						if (OnTargetReached != null)
						{
							OnTargetReached();
						}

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
			// With a TargetLevel of 0 this returns true from the start, though Process only asks
			// after a dragon is counted.
			if (CurrentDragonAmount >= TargetDragonAmount)
			{
				return true;
			}

			return false;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();
			StartObjectives.Add("start_dragons", TargetDragonAmount);
		}
	}
}
