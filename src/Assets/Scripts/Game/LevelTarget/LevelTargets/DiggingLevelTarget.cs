/*
 * Counts fully cleared rows of digging obstacles against LevelData.TargetLevel. Process works in
 * two phases. Collection events for ObstacleDigging objects only note the obstacle's row. A later
 * Track Stop Work Event checks each noted row against the live grid in CellSuperVisor and counts
 * every row that no longer holds a digging obstacle. Counted rows update the hint check and the
 * progress bar. Reaching the target notifies listeners, unsubscribes, awards the objective bonus,
 * pauses the timer on timed levels and sets MovesLeft to Moves.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	public class DiggingLevelTarget : BaseLevelTarget
	{
		private DiggingLevelTargetBar _levelTargetBar;

		/// <summary>
		/// Row indices seen since the last Track Stop Work Event, without duplicates; emptied after
		/// each such event.
		/// </summary>
		private List<int> _removedDiggingRowsCache = new List<int>();

		public int TargetRowAmount { get; private set; }

		public int CurrentRowAmount { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				var remainedRowAmount = Math.Max(TargetRowAmount - CurrentRowAmount, 0);

				result.Add("remained_rows", remainedRowAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			CurrentRowAmount = 0;
			TargetRowAmount = data.TargetLevel;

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
			HudController.addLevelTargetBar(LevelTargetEnum.Digging);

			_levelTargetBar = (DiggingLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(CurrentRowAmount, TargetRowAmount);

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.Digging));

			base.InitHudControllerElements();
		}

		public override bool IsTargetReached()
		{
			if (CurrentRowAmount >= TargetRowAmount)
			{
				return true;
			}

			return false;
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;

				if (gemObjectType == ObjectTypeEnum.ObstacleDigging)
				{
					var row = e.GemObjectSender.CoordinateY;

					// Several obstacles collected from one row before the stop event are recorded
					// once, so that row is counted at most once per batch.
					if (!_removedDiggingRowsCache.Exists((element) => element == row))
					{
						_removedDiggingRowsCache.Add(row);
					}
				}
			}

			if (e.Info == "Track Stop Work Event")
			{
				// Example: rows 2 and 5 are noted but only row 5 is now empty, so CurrentRowAmount
				// rises by one, for row 5.
				foreach (var row in _removedDiggingRowsCache)
				{
					if (CheckRowIsClear(row))
					{
						CurrentRowAmount++;

						UnitySingleton<LevelObjectiveHint>.Instance.IsNeedShowObjectiveHintDragon(CurrentRowAmount);

						_levelTargetBar.UpdateProgressBarView(CurrentRowAmount, TargetRowAmount);

						if (IsTargetReached())
						{
							if (OnTargetReached != null)
							{
								OnTargetReached();
							}

							UnSubscribe();
							// The objective bonus is given only once, when the target is reached,
							// not for each cleared row.
							AddObjectiveBonus();
							if (LevelRestriction == LevelRestrictionEnum.Time)
							{
								HudController.Timer.Pause();
							}
							MovesLeft = Moves;
							// Remaining cached rows are not checked after the win, but the cache
							// is still cleared below.
							break;
						}
					}
				}
				_removedDiggingRowsCache.Clear();
			}

			base.Process(sender, e);
		}

		private bool CheckRowIsClear(int row)
		{
			// Scans every column of the given row; the grid is indexed [column, row], with the
			// object's CoordinateY used as the row.
			var columnsAmount = CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX;
			for (var col = 0; col < columnsAmount; col++)
			{
				if (CellSuperVisor.CellSuperVisor.Instance.Container[col, row].ObjectType == ObjectTypeEnum.ObstacleDigging)
				{
					return false;
				}
			}

			return true;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();
			StartObjectives.Add("start_rows", TargetRowAmount);
		}
	}
}
