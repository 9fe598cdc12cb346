/*
 * Damages dragon eggs that reach the bottom row once the board settles. When the egg feature is
 * on, a supervisor Changed event for movement stop, game start or a finished scroll arms a flag,
 * opens updates and blocks the mouse. Start and scroll events also toggle the scroll arrows. The
 * next update callback runs only when no other worker except the dragonling worker is active or in
 * work. It then collects eggs at Y 0 and damages each one, adding it to a pack whose Completed
 * event clears IsActive. No eggs are collected while a score text object sits at (0, -1).
 */
namespace Assets.Scripts.Game.GameplayWorkers
{
	using System.Collections.Generic;
	using Assets.Scripts.CellSuperVisor;
	using Assets.Scripts.Game.UI;
	using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
	using Assets.Scripts.GameObjects.BaseGameObjects;
	using Assets.Scripts.Shared;
	using UnityEngine;

	internal class WorkerEggs : BaseWorker
	{
		private ArrowIconsController _arrowIconsController;
		private readonly GameObjectsPack _eggObjectsPack;
		private bool ObjectsMovementStopped;
		private bool _arrowsHidden;

		public WorkerEggs(ICellSuperVisor cellSuperVisor) : base(cellSuperVisor)
		{
			cellSuperVisor.Changed += OnStopObjectsMovement;
			ObjectsMovementStopped = false;
			_eggObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_eggObjectsPack.Completed += EggObjectsDamageCompleted;
			_arrowIconsController = Object.FindObjectOfType<ArrowIconsController>();
		}

		/// <summary>
		/// Skips itself and the dragonling worker, mirroring the dragonling worker's own exclusion
		/// of eggs.
		/// </summary>
		protected override bool IsWorkersActive()
		{
			foreach (BaseWorker worker in CellSuperVisor.GetWorkers())
			{
				if (worker.IsActive && worker != this && worker.GetType() != typeof(WorkerDragonlings))
				{
					return true;
				}
			}

			return false;
		}

		protected override bool IsWorkersInWork()
		{
			foreach (BaseWorker worker in CellSuperVisor.GetWorkers())
			{
				if (worker.IsInWork && worker != this && worker.GetType() != typeof(WorkerDragonlings))
				{
					return true;
				}
			}

			return false;
		}

		protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
		}

		protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
		{
			// Stricter than the dragonling worker: other workers must be neither active nor in
			// work.
			if (!this.IsWorkersActive() && !this.IsWorkersInWork() && ObjectsMovementStopped)
			{
				ObjectsMovementStopped = false;
				List<Cell> eggsBottomCells = this.GetEggsBottomCells();

				// With no bottom eggs nothing joins the pack, so the in-work flag is dropped here.
				if (eggsBottomCells.Count == 0)
				{
					if (IsInWork)
					{
						IsInWork = false;
					}

					return;
				}

				foreach (Cell eggCell in eggsBottomCells)
				{
					this.Process(eggCell);
				}
			}
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
            if ((e.Info == "Game started event") || (e.Info == "Game screen scroll completed event"))
            {
                // The arrows are shown only while IsScrollNeed holds.
                bool isScrollNeed = this.IsScrollNeed();
                this._arrowIconsController.SetArrowsVisible(isScrollNeed);
            }

			if ((e.Info == "Movement stop but workers probably still work") || (e.Info == "Game started event") || (e.Info == "Game screen scroll completed event"))
			{
				if (CheckValidationForUpdate())
				{
                    // If validation passes but the egg feature is off, the worker stands down
                    // without arming the flag.
                    if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithEgg) == false)
                    {

						if (IsInWork)
						{
							IsInWork = false;
						}

                        return;
                    }

					ObjectsMovementStopped = true;
					IsInWork = true;
					CellSuperVisor.IsClosedUpdate = false;
					CellSuperVisor.BlockMouse();
				}
			}
		}

		public void Process(Cell eggCell)
		{
			// Only row 0 qualifies, which matches the filter in GetEggsBottomCells.
			if (eggCell.Position.Y == 0)
			{
				IsActive = true;
				IsInWork = true;
				_eggObjectsPack.AddObject(eggCell.GamePlayObject);
				eggCell.DamageGamePlayObject();
			}
		}

		List<Cell> GetEggsBottomCells()
		{
			List<Cell> results = new List<Cell>();
			// While a scroll is still needed, no egg counts as being at the bottom, so an empty
			// list is returned.
			if (this.IsScrollNeed())
			{
				return results;
			}

			List<Point> dragonEggsPositions = _GamePlayHelper.GetListOfPositionsByType(ObjectTypeEnum.Egg);
			foreach (Point position in dragonEggsPositions)
			{
				if (position.Y == 0)
				{
					results.Add(CellSuperVisor.Container[position.X, position.Y]);
				}
			}

			return results;
		}

		bool IsScrollNeed()
		{
			// A ScoreText object stored at position (0, -1) signals that the screen still has to
			// scroll.
			if (CellSuperVisor.ObjectStorage.GetGameObjectByPosition(new Point(0, -1), ObjectTypeEnum.ScoreText) != null)
			{
				return true;
			}

			return false;
		}

		private void EggObjectsDamageCompleted(object sender, System.EventArgs e)
		{
			IsActive = false;
		}
	}
}
