/*
 * Tracks a boss-fight objective: the level counts as won once one object of type Boss has been
 * collected. Init loads star scores, player energy and the move or time limit from LevelData, then
 * builds the HUD and subscribes. Process then watches collection events and advances the HUD bar.
 * On the first boss it fires OnTargetReached and winds down event handling. ObjectivesRemaining
 * and StartObjectives both describe a single boss.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	public class BossFightLevelTarget : BaseLevelTarget
	{
		private BossFightLevelTargetBar _levelTargetBar;

		public int DefeatedBossAmount { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				// Only one boss is expected, so the remaining count is 1 until IsTargetReached and
				// 0 afterwards.
				var remainedBossAmount = IsTargetReached() ? 0 : 1;

				result.Add("remained_bosses", remainedBossAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			DefeatedBossAmount = 0;

			InitScoresForStars(data);

			PlayerEnergy = data.PlayerHp;
			MaxPlayerEnergy = PlayerEnergy;

			LevelRestriction = data.RestrictionType;
			// RestrictionValue is stored as both Moves and Seconds; LevelRestriction decides which
			// of the two limits the level.
			Moves = data.RestrictionValue;
			Seconds = data.RestrictionValue;

			InitHudController(data);
			Subscribe();

			InitDragonWorker();

			InitStartPlayerProperties();
		}

		public override void InitHudControllerElements()
		{
			HudController.addLevelTargetBar(LevelTargetEnum.BossFight);

			_levelTargetBar = (BossFightLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(DefeatedBossAmount);

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.BossFight));

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;
				if (gemObjectType == ObjectTypeEnum.Boss)
				{
					DefeatedBossAmount++;

					_levelTargetBar.UpdateProgressBarView(DefeatedBossAmount);

					AddObjectiveBonus();

					if (IsTargetReached())
					{
						if (OnTargetReached != null)
						{
							OnTargetReached();
						}

						// Listeners are notified before UnSubscribe, and base.Process below still
						// runs for this same event.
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
			// Any nonzero count reaches the target, so the first boss collected ends the
			// objective.
			if (DefeatedBossAmount == 0)
			{
				return false;
			}

			return true;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();
			StartObjectives.Add("start_bosses", 1);
		}
	}
}
