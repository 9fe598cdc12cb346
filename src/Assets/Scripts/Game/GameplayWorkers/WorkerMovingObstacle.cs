using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.Game.IRandomServiceImplementations;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.DataProvider;

namespace Assets.Scripts.Game.GameplayWorkers
{
	/// <summary>
	/// Damages moving obstacles next to the cells handled this turn, when the level uses them.
	/// </summary>
	internal class WorkerMovingObstacle : BaseWorker
	{
		private const int FireDefaultLevel = 2;

		private readonly GameObjectsPack _movingObstacleObjectsPack;

		private bool _needUpdateStates;

		private DataProvider.DataProvider _dataProvider;

		private IObjectStorage<BaseGameObject> _objectsStorage;

		public WorkerMovingObstacle(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
			_dataProvider = CellSuperVisor.DataProvider;
			_objectsStorage = CellSuperVisor.ObjectStorage;

			_movingObstacleObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_movingObstacleObjectsPack.Completed += MovingObstacleObjectsDamageCompleted;
		}

		#region Overrides of BaseWorker

		/// <summary>
		/// Validation for PreUpdate
		/// </summary>
		/// <returns>YES-in case if PreUpdate should be processes</returns>
		protected override bool CheckValidationForPreUpdate()
		{
			if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithMovingObstacle))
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

			List<Cell> cells = _GamePlayHelper.GetCellsNeighboursByTrackedObjects(trackedPoints, ObjectTypeEnum.MovingObstacle);
			foreach (Cell cell in cells)
			{
				Process(cell.GamePlayObject);
			}
		}

		public void Process(BaseGameObject fireObject)
		{
			Point position = fireObject.Coordinates;

			// Each obstacle is damaged at most once, while it is still in the Normal state.
			if (fireObject.State != GameObjectState.Normal)
			{
				return;
			}

			// The worker stays active until the damage pack reports that it has completed.
			IsActive = true;

			_movingObstacleObjectsPack.AddObject(fireObject);

			//Update game object state
			CellSuperVisor.Container[position.X, position.Y].DamageGamePlayObject();

			SpecialPoints.Add(position);


		}

		private void MovingObstacleObjectsDamageCompleted(object sender, EventArgs e)
		{
			IsActive = false;
		}
		#endregion
	}
}
