/*
 * Lets dragonlings on the board eat a gem or power-up of their own colour that sits directly above
 * them. A supervisor Changed event for movement stop, game start, a finished scroll or a reshuffle
 * arms a flag and blocks the mouse. The next update callback consumes that flag once no other
 * worker except the egg worker is active, and then tries every dragonling. Coroutines damage both
 * the dragonling and its meal after a delay. Each eating dragonling joins a shared pack, and the
 * pack's Completed event clears the active and in-work flags.
 */
namespace Assets.Scripts.Game.GameplayWorkers
{
	using System.Collections;
	using System.Collections.Generic;
	using Assets.Scripts.CellSuperVisor;
	using Assets.Scripts.Game.GameplayWorkers;
	using Assets.Scripts.Game.GameplayWorkers.PowerUps;
	using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
	using Assets.Scripts.GameObjects.BaseGameObjects;
	using Assets.Scripts.Shared;
	using UnityEngine;

	class WorkerDragonlings : BaseWorker
	{
		/// <summary>
		/// Both delays are 0.6 seconds: the wait between a dragonling starting to eat and the
		/// damage being applied.
		/// </summary>
		const float _timeForTheDestroyGem = 0.6f;
		const float _timeForTheDestroyPowerUp = 0.6f;
		readonly GameObjectsPack _dragonlingObjectsPack;
		/// <summary>
		/// Set by OnStopObjectsMovement and cleared by the first UpdateChangedCallBack that sees
		/// it, so each qualifying event triggers at most one feeding pass.
		/// </summary>
		private bool ObjectsMovementStopped;

		public WorkerDragonlings(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
			cellSuperVisor.Changed += OnStopObjectsMovement;
			ObjectsMovementStopped = false;
			_dragonlingObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_dragonlingObjectsPack.Completed += DragonlingObjectsDamageCompleted;
		}

		/// <summary>
		/// Ignores this worker and the egg worker, so dragonlings and eggs never wait on each
		/// other; any other active worker postpones feeding.
		/// </summary>
		protected override bool IsWorkersActive()
		{
			foreach (BaseWorker worker in CellSuperVisor.GetWorkers())
			{
				if (worker.IsActive && worker != this && worker.GetType() != typeof(WorkerEggs))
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
				if (worker.IsInWork && worker != this && worker.GetType() != typeof(WorkerEggs))
				{
					return true;
				}
			}

			return false;
		}

		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
		}

		protected override bool CheckValidationForPreUpdate()
		{
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragonling))
            {
                return true;
            }

            return false;
		}

		protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
		{
			// Only other workers' IsActive is checked here, not IsInWork, whereas the egg worker
			// waits on both.
			if (!this.IsWorkersActive() && ObjectsMovementStopped)
			{
				ObjectsMovementStopped = false;
				bool isAnyDragonlingProcessing = false;
				if (!IsInWork)
				{
					IsInWork = true;
				}

				List<Cell> dragonlingsCells = this.GetDragonlingsPositions();

				foreach (Cell dragonlingCell in dragonlingsCells)
				{
					// The |= still calls Process for every dragonling, so all of them get a chance
					// to eat even after one has returned true.
					isAnyDragonlingProcessing |= this.Process(dragonlingCell);
				}

				// When no dragonling starts eating, nothing joins the pack to raise Completed
				// later, so the in-work flag is dropped here instead.
				if (!isAnyDragonlingProcessing && IsInWork)
				{
					IsInWork = false;
				}
			}
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
            // Any other Info string is ignored; only these four events can start a feeding pass.
            if ((e.Info == "Movement stop but workers probably still work") || (e.Info == "Game started event") || (e.Info == "Game screen scroll completed event") || (e.Info == "Game objects reshuffle completed event"))
            {
                if (CheckValidationForUpdate() && CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragonling))
                {
                    IsInWork = true;
                    ObjectsMovementStopped = true;
                    // Reopens the supervisor update and locks input, so the player can't move
                    // pieces while dragonlings are waiting to eat.
                    CellSuperVisor.IsClosedUpdate = false;
                    CellSuperVisor.BlockMouse();
                }
                else
                {
                    IsInWork = false;
                }
            }
		}

		/// <summary>
		/// Casts the object to Dragonling and damages the cell found at its Coordinates.
		/// </summary>
		public void Process(BaseGameObject gameObject)
		{
			Dragonling dragonling = gameObject as Dragonling;
			Cell dragonlingCell = CellSuperVisor.Container[dragonling.Coordinates.X, dragonling.Coordinates.Y];
			dragonlingCell.DamageGamePlayObject();
		}

		/// <summary>
		/// Returns false only when a dragonling with food left finds no usable meal above it. That
		/// happens when the top cell is missing, empty, moving or of another colour, or when its
		/// object is neither a gem nor a power-up. Example: a red dragonling with FoodLeft 2 under
		/// a red gem returns true and starts EatGem.
		/// </summary>
		public bool Process(Cell dragonlingCell)
		{
            Dragonling dragonling = dragonlingCell.GamePlayObject as Dragonling;

			if (dragonling.FoodLeft > 0)
			{
				Cell topCell = GetTopCell(dragonlingCell);
				if (topCell != null && topCell.GamePlayObject && !topCell.IsAtMoving && topCell.GamePlayObject.Color == dragonling.Color)
				{
					if (topCell.GamePlayObject.ObjectGroup != ObjectGroupEnum.Gem && 
						topCell.GamePlayObject.ObjectGroup != ObjectGroupEnum.PowerUps)
					{
						return false;
					}

					IsActive = true;
					// The dragonling is added before any coroutine starts, so the pack holds it
					// while its damage is still pending.
					_dragonlingObjectsPack.AddObject(dragonling);

					if (topCell.GamePlayObject.ObjectGroup == ObjectGroupEnum.Gem)
					{
						CellSuperVisor.StartCoroutine(EatGem(topCell.GamePlayObject, dragonlingCell));
					}

					if (topCell.GamePlayObject.ObjectGroup == ObjectGroupEnum.PowerUps)
					{
						// A power-up starts two independent coroutines with the same delay. One
						// damages the dragonling; the other fires the power-up and then damages
						// the power-up's cell.
						CellSuperVisor.StartCoroutine(FeedDragonling(dragonlingCell));
						CellSuperVisor.StartCoroutine(EatPowerUp(topCell.GamePlayObject));
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		IEnumerator EatPowerUp(BaseGameObject gameObject)
		{
			yield return new WaitForSeconds(_timeForTheDestroyPowerUp);
			WorkerPowerUps powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;
			// The power-up worker processes the object with a zero delay argument before its cell
			// is damaged.
			powerUpsWorker.Process(gameObject, 0f);
			CellSuperVisor.Container[gameObject.Coordinates.X, gameObject.Coordinates.Y].DamageGamePlayObject();
		}

		private IEnumerator FeedDragonling(Cell dragonlingCell)
		{
			yield return new WaitForSeconds(_timeForTheDestroyPowerUp);
			dragonlingCell.DamageGamePlayObject();
		}

		IEnumerator EatGem(BaseGameObject gameObject, Cell dragonlingCell )
		{
			yield return new WaitForSeconds(_timeForTheDestroyGem);
			// The gem's cell is looked up after the wait, using the gem's Coordinates at that
			// moment.
			Cell cell = CellSuperVisor.Container[gameObject.Coordinates.X, gameObject.Coordinates.Y];
			dragonlingCell.DamageGamePlayObject();
			cell.DamageGamePlayObject();
		}

		Cell GetTopCell(Cell dragonlingCell)
		{
			// The top row has no cell above it. For example, with DimY 9 a dragonling at Y 8 gets
			// null, while one at Y 7 gets the cell at Y 8.
			if (dragonlingCell.Position.Y != _GridDimension.DimY - 1)
			{
				return CellSuperVisor.Container[dragonlingCell.Position.X, dragonlingCell.Position.Y + 1];
			}

			return null;
		}

		List<Cell> GetDragonlingsPositions()
		{
			List<Cell> results = new List<Cell>();
			List<Point> dragonsPositions = _GamePlayHelper.GetListOfPositionsByType(ObjectTypeEnum.Dragonling);
			foreach (Point position in dragonsPositions)
			{
				results.Add(CellSuperVisor.Container[position.X, position.Y]);
			}

			return results;
		}

		/// <summary>
		/// Raised by the pack; ends the pass by clearing both flags.
		/// </summary>
		void DragonlingObjectsDamageCompleted(object sender, System.EventArgs e)
		{
			IsActive = false;
			IsInWork = false;
		}
	}
}
