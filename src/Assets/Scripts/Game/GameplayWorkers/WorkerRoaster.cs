/*
 * Damages fire next to matched points on each pre-update when the fire or volcano feature is on,
 * then grows fire and runs volcanoes after movement stops. Fire damaged this round is recorded in
 * SpecialPoints and does not grow. Each volcano that ejects replaces a random valid gem or
 * power-up with new fire once its eject effect completes. IsActive and IsInWork clear either at
 * once when nothing is ejecting or when the eject pack completes.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.Game.IRandomServiceImplementations;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.DataProvider;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerRoaster : BaseWorker
	{
		/// <summary>
		/// Starting level of fire created by a volcano eject.
		/// </summary>
		private const int FireDefaultLevel = 2;

		private readonly GameObjectsPack _roasterObjectsPack;

		/// <summary>
		/// Holds volcanoes whose eject effect is running; its completion ends the worker's turn.
		/// </summary>
		private readonly GameObjectsPack _ejectVolcanoObjectsPack;

		private bool _needUpdateStates;

		private DataProvider.DataProvider _dataProvider;

		private IObjectStorage<BaseGameObject> _objectsStorage;

		public WorkerRoaster(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
			_dataProvider = CellSuperVisor.DataProvider;
			_objectsStorage = CellSuperVisor.ObjectStorage;

            CellSuperVisor.Changed += OnStopObjectsMovement;

            _roasterObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_roasterObjectsPack.Completed += RoasterObjectsDamageCompleted;

			_ejectVolcanoObjectsPack = new GameObjectsPack("Volcano eject fire effect completed");
			_ejectVolcanoObjectsPack.Completed += VolcanoObjectsEjectCompleted;
		}

		#region Overrides of BaseWorker

		/// <summary>
		/// Validation for PreUpdate
		/// </summary>
		/// <returns>YES-in case if PreUpdate should be processes</returns>
		protected override bool CheckValidationForPreUpdate()
		{
			if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithFire))
			{
				return true;
			}

			if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithVolcano))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Update event procedure
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Arguments</param>
		protected override void UpdateChangedCallBack(object sender, EventArgs e)
		{
        }

		/// <summary>
		/// PreUpdate event procedure
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Arguments</param>
		protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
		{
			if (!CheckValidationForPreUpdate())
			{
				return;
			}

			PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
		}

		/// <summary>
		/// PreUpdate event processing
		/// </summary>
		/// <param name="trackedPoints">Points of cells with gems where we should process matches</param>
		/// <param name="trackedObjects">All tracked objects</param>
		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
			SetDefaultState();

			// Only cells holding fire that neighbour the tracked points are damaged.
			List<Cell> cells = _GamePlayHelper.GetCellsNeighboursByTrackedObjects(trackedPoints, ObjectTypeEnum.Fire);

			foreach (Cell cell in cells)
			{
				Process(cell.GamePlayObject);
			}

			// Arms OnStopObjectsMovement, which runs the growth step only while IsInWork is true.
			IsInWork = true;
		}

		public void Process(BaseGameObject fireObject)
		{
			Point position = fireObject.Coordinates;

			// A repeated position is only logged; processing goes on to the state check below.
			if (SpecialPoints.Contains(position))
			{
				DebugLogger.Log("WorkerRoaster same object process ");
			}

			// Only fire in the Normal state is damaged; fire already being damaged is skipped.
			if (fireObject.State != GameObjectState.Normal)
			{
				return;
			}

			IsActive = true;

			_roasterObjectsPack.AddObject(fireObject);

			//Update game object state
			CellSuperVisor.Container[position.X, position.Y].DamageGamePlayObject();

			// Recording the position here keeps this fire from growing in
			// UpdateRoasterObjectsState.
			SpecialPoints.Add(position);
		}

		private void UpdateRoasterObjectsState()
		{
			List<BaseGameObject> fireObjects = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.Fire);

			foreach (BaseGameObject gameObject in fireObjects)
			{
				if (!SpecialPoints.Contains(gameObject.Coordinates))
				{
					var fire = gameObject as Fire;
					fire.IncreaseLevel();
				}
			}

		    List<BaseGameObject> volcanoObjects = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.Volcano);
		    foreach (BaseGameObject gameObject in volcanoObjects)
		    {
		        var volcano = gameObject as Volcano;
		        // Only volcanoes whose EjectFire returns true subscribe and join the eject pack.
		        if (volcano.EjectFire())
		        {
		            volcano.Changed += VolcanoEjectCompleted;
                    _ejectVolcanoObjectsPack.AddObject(volcano);
		        }
		    }

		    // If no volcano ejected, the turn ends now; otherwise VolcanoObjectsEjectCompleted
		    // ends it.
		    if (!_ejectVolcanoObjectsPack.IsActive)
		    {
		        IsActive = false;
		        IsInWork = false;
		    }
		        
		}

        private void VolcanoEjectCompleted(object sender, EventArgsSimple e)
		{
			if (e.Info == "Volcano eject fire effect completed")
			{
				var volcano = sender as Volcano;

				volcano.Changed -= VolcanoEjectCompleted;

				// A null result means there is no valid gem or power-up left, so no fire is
				// placed.
				BaseGameObject objectForTransform = GetGameObjectForTransform();
				if (objectForTransform != null)
				{
                    Point coordinates = objectForTransform.Coordinates;
                    Cell emptyCell = CellSuperVisor.Container[coordinates.X, coordinates.Y];
                    emptyCell.DestroyGamePlayObject();

					// New fire starts at FireDefaultLevel, and its turns for transform come from
					// the current level data.
					var fireInfo = new FireInfo(FireDefaultLevel, GameManager<BaseGameObject>.Instance.CurrentLevelData.FireInfo.TurnsForTransform);
					BaseGameObject tmpgo;
					_objectsStorage.AddGameObject(new ResourceIdentifier(ObjectTypeEnum.Fire), fireInfo, coordinates, out tmpgo);

					(tmpgo as Fire).PlayEjectAnimation();
				}
			}
		}

		private BaseGameObject GetGameObjectForTransform()
		{
			// GetValidGameObjects picks the gems and power-ups that can become fire; one is then
			// chosen at random.
			List<BaseGameObject> objectsToTransform = _GamePlayHelper.GetValidGameObjects(e => e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps);

			if (objectsToTransform.Count == 0)
			{
				return null;
			}

			return _dataProvider.RandomProvider.GetRandomInArray(objectsToTransform.ToArray());
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
            // The IsInWork guard makes growth run only after a pre-update of this worker.
            if (e.Info == "Movement stop but workers probably still work" && IsInWork)
			{
                UpdateRoasterObjectsState();
			}
		}

		private void RoasterObjectsDamageCompleted(object sender, EventArgs e)
		{
			IsActive = false;
		}

		private void VolcanoObjectsEjectCompleted(object sender, EventArgs e)
		{
			IsActive = false;
			IsInWork = false;
		}
		#endregion
	}
}
