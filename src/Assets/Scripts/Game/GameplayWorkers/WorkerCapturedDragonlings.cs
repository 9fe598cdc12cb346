/*
 * Runs captured dragonlings on levels that have the captured-dragonling feature: damage from
 * matches, a per-move turn countdown, transformation into dragons, and random place swaps with
 * neighbouring gems. Each pre-update takes GemsLeft from every tracked dragonling in the Normal
 * state. ObjectTracker's work-start event lowers every dragonling's TurnsLeft. A movement-stop
 * event turns the pending pre-update work into _needUpdateStates. A later update callback, with no
 * worker active or in work, then transforms or swaps dragonlings. Three GameObjectsPack instances
 * clear the busy flags when their animations finish.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.DataProvider;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using System.Collections.Generic;
using Assets.Scripts.Game;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerCapturedDragonlings : BaseWorker
	{
		/// <summary>
		/// Their Completed handlers clear the busy flags. The damage pack does so after damage
		/// processing, the transform pack after the turn effect, and the moving pack after swaps,
		/// when IsInWork is cleared as well.
		/// </summary>
		private readonly GameObjectsPack _dragonlingsObjectsPack;
		private readonly GameObjectsPack _transformObjectsPack;
		private readonly GameObjectsPack _movingObjectsPack;

		/// <summary>
		/// Two-step handoff: every pre-update sets _needManageDragonlings. OnStopObjectsMovement
		/// turns it into _needUpdateStates, which UpdateChangedCallBack uses up, so states change
		/// only after the board settles.
		/// </summary>
		private bool _needManageDragonlings;
		private bool _needUpdateStates;
		private Game.DataProvider.DataProvider _dataProvider;

		public WorkerCapturedDragonlings(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
			CellSuperVisor.Changed += OnStopObjectsMovement;

			_dataProvider = CellSuperVisor.DataProvider;

			ObjectTracker.Instance.Changed += ObjectTracker_Changed;

			_dragonlingsObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_dragonlingsObjectsPack.Completed += DragonlingsObjectsDamageCompleted;
			_transformObjectsPack = new GameObjectsPack("Dragonling turn effect completed");
			_transformObjectsPack.Completed += DragonlingsObjectsDestroyed;
			_movingObjectsPack = new GameObjectsPack("Move To Position End");
			_movingObjectsPack.Completed += SwitchPlaceCompleted;
		}

		protected override bool CheckValidationForPreUpdate()
		{
			if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithCapturedDragonling))
				return true;

			return false;
		}

		protected override void UpdateChangedCallBack(object sender, EventArgs e)
		{
			if (!IsWorkersActive() && !IsWorkersInWork() && _needUpdateStates)
			{
				UpdateDragonlingsStates();

				_needUpdateStates = false;
			}
		}

		protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
		{
			if (!CheckValidationForPreUpdate())
				return;

			PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
		}

		/// <summary>
		/// Damage equals the number of tracked gems and power-ups, and each tracked dragonling
		/// takes it in full. For example, 3 gems and 1 power-up with two dragonlings gives 4 damage
		/// to each. The pending flag is set even when no dragonling was tracked.
		/// </summary>
		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
			SetDefaultState();

			_needManageDragonlings = true;

			var draginlingsForDamage = trackedObjects.FindAll((e) => e.ObjectGroup == ObjectGroupEnum.CapturedDragonling);
			var freePowerUpsForDamage = trackedObjects.FindAll((e) => {return e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps;});
			
			foreach(var dragonling in draginlingsForDamage)
			{
				Process(dragonling, freePowerUpsForDamage.Count);
			}
		}
		/// <summary>
		/// GemsLeft is clamped at zero, so 3 gems left with 5 damage gives 0. The coordinates go
		/// into SpecialPoints.
		/// </summary>
		public void Process(BaseGameObject gameObject, int damage)
		{
			var dragonling = gameObject as CapturedDragonling;
			// Only dragonlings in the Normal state take damage, so one already transforming or
			// moving is skipped.
			if (dragonling.State != GameObjectState.Normal)
				return;

			// Marked active before the damage animation; DragonlingsObjectsDamageCompleted clears
			// it when the damage pack completes.
			IsActive = true;
			dragonling.GemsLeft = Math.Max(0, dragonling.GemsLeft - damage);
			_dragonlingsObjectsPack.AddObject(dragonling);
			var dragoninglCell = CellSuperVisor.Container[dragonling.Coordinates.X, dragonling.Coordinates.Y];
			dragoninglCell.DamageGamePlayObject();
			SpecialPoints.Add(dragonling.Coordinates);
		}

		private void DragonlingsObjectsDamageCompleted(object sender, EventArgs e)
		{
			IsActive = false;
		}

		private void DragonlingsObjectsDestroyed(object sender, EventArgs e)
		{
			IsActive = false;
		}

		private void SwitchPlaceCompleted(object sender, EventArgs e)
		{
			IsInWork = false;
			IsActive = false;
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
			// Responds only to this movement-stop info. In any play mode other than Undefined it
			// waits while workers are busy, and in Undefined it goes ahead anyway.
			if (e.Info == "Movement stop but workers probably still work" && CheckValidationForUpdate())
			{
				if (CellSuperVisor.PlayActMode != GamePlayActMode.Undefined)
				{
					if (IsWorkersActive() || IsWorkersInWork())
						return;
				}

				if (_needManageDragonlings)
				{
					_needUpdateStates = true;
					_needManageDragonlings = false;
					IsInWork = true;
					IsActive = true;
				}
			}
		}

		private void ObjectTracker_Changed(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Track Start Work Event" && CheckValidationForUpdate())
			{
				DecreaseTurns();

				return;
			}
		}

		/// <summary>
		/// Every captured dragonling on the board loses one turn per work-start event, with no
		/// lower bound.
		/// </summary>
		private void DecreaseTurns()
		{
			List<BaseGameObject> dragonlings = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.CapturedDragonling);

			foreach (var gameObject in dragonlings)
			{
				CapturedDragonling dragonling = gameObject as CapturedDragonling;
				dragonling.TurnsLeft--;
			}
		}

		/// <summary>
		/// Busy flags are cleared first and set again only when a swap is scheduled. A dragonling
		/// at zero or fewer turns transforms whatever CanSwitchPlace says. Otherwise, a random
		/// value below 90 from the range 0 to 100 leads to a swap attempt. switchData is passed to
		/// the target search so two dragonlings never choose the same target.
		/// </summary>
		private void UpdateDragonlingsStates()
		{
			IsInWork = false;
			IsActive = false;
			List<BaseGameObject> objects = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.CapturedDragonling);
			List<DragonSwitchData> switchData = new List<DragonSwitchData>();

			foreach (var gameObject in objects)
			{
				var dragon = gameObject as CapturedDragonling;

				// Zero or fewer turns triggers the change to a dragon. Turns keep falling on each
				// move, so a count that skips below zero still transforms.
				if (dragon.TurnsLeft <= 0)
				{
					TransformToDragon(dragon);
				}
				else if (dragon.CanSwitchPlace)
				{
					int value = CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0, 100);
					if (value < 90)
					{
						BaseGameObject targetObject = GetGameObjectForSwithPlace(dragon.Coordinates, switchData);
						if (targetObject != null)
						{
							switchData.Add(new DragonSwitchData(dragon, targetObject));
						}
					}
				}
			}

			if (switchData.Count > 0)
			{
				IsInWork = true;
				IsActive = true;
				CellSuperVisor.StartCoroutine(StartSwithPlaces(switchData));
			}
		}

		/// <summary>
		/// Waits 0.4 seconds before the swaps start; this runs as a coroutine on the supervisor.
		/// </summary>
		private IEnumerator StartSwithPlaces(List<DragonSwitchData> switchData)
		{
			yield return new WaitForSeconds(0.4f);
			SwitchPlaces(switchData);
		}

		/// <summary>
		/// Subscribes before Capture starts the animation; the events that follow are handled in
		/// CapturedDragonling_Changed.
		/// </summary>
		private void TransformToDragon(CapturedDragonling dragonling)
		{
			IsActive = true;
			dragonling.Changed += CapturedDragonling_Changed;
			_transformObjectsPack.AddObject(dragonling);
			dragonling.Capture();
		}

		/// <summary>
		/// Two stages. When the capture animation completes, the dragonling is removed from its
		/// cell and a Dragon is added in its place. The dragon uses the location's dragon type, the
		/// same colour, the dragonling's GemsLeft and the level's attack. When the turn effect
		/// completes, the handler is unsubscribed and the dragonling is destroyed and removed from
		/// storage.
		/// </summary>
		private void CapturedDragonling_Changed(object sender, EventArgsSimple e)
		{
			if (e.Info == "Dragonling capture animation completed")
			{
				var dragonling = sender as CapturedDragonling;
				Point position = dragonling.Coordinates;
				Cell cell = CellSuperVisor.Container[position.X, position.Y];
				cell.RemoveGamePlayObject();

				LevelData levelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;
				WorldLocationType dragonType = LocationData.GetDragonTypeByLocation(levelData.LocationType);
				object dragonInfo = new DragonInfo(dragonType, dragonling.GemsLeft, levelData.DragonAttack);
				var color = dragonling.Color;
				BaseGameObject go;
				CellSuperVisor.ObjectStorage.AddGameObject(new ResourceIdentifier(ObjectTypeEnum.Dragon, color, dragonType), dragonInfo, position, out go, true);
			}

			if (e.Info == "Dragonling turn effect completed")
			{
				var dragonling = sender as CapturedDragonling;
				dragonling.Changed -= CapturedDragonling_Changed;
				dragonling.DestroyObject();
				CellSuperVisor.ObjectStorage.RemoveGameObject(dragonling);
			}

		}

		/// <summary>
		/// Each pair trades cells. Both objects move at the slow speed 0.05 while Centralize brings
		/// them to their new cell centres, and GameObjectMoveCompleted later restores SpeedGemY.
		/// Both objects join the moving pack, whose completion clears the busy flags.
		/// </summary>
		private void SwitchPlaces(List<DragonSwitchData> switchData)
		{
			foreach (DragonSwitchData data in switchData)
			{
				BaseGameObject dragon = data.Dragon;
				BaseGameObject targetObject = data.TargetObject;
				Cell dragonCell = CellSuperVisor.Container[dragon.CoordinateX, dragon.CoordinateY];
				Cell targetCell = CellSuperVisor.Container[targetObject.CoordinateX, targetObject.CoordinateY];
				targetObject.Changed += GameObjectMoveCompleted;
				dragon.Changed += GameObjectMoveCompleted;
				_movingObjectsPack.AddObject(targetObject);
				_movingObjectsPack.AddObject(dragon);
				float dragonSpeed = 0.05f;
				dragonCell.RemoveGamePlayObject();
				dragonCell.SetGamePlayObject(targetObject);
				targetObject.Speed = dragonSpeed;
				dragonCell.Centralize();

				targetCell.RemoveGamePlayObject();
				targetCell.SetGamePlayObject(dragon);
				dragon.Speed = dragonSpeed;
				targetCell.Centralize();
			}
		}

		private void GameObjectMoveCompleted(object sender, EventArgsSimple e)
		{
			if (e.Info == "Move To Position End")
			{
				var targetObject = sender as BaseGameObject;
				targetObject.Changed -= GameObjectMoveCompleted;
				targetObject.Speed = GameConstants.SpeedGemY;
			}
		}

		/// <summary>
		/// Checks the four orthogonal neighbours in the order X-1, Y+1, X+1, Y-1. It skips points
		/// outside the grid, objects already chosen as targets, and anything that is not a gem or
		/// power-up. It returns a random pick from the rest, or null when none qualify.
		/// </summary>
		private BaseGameObject GetGameObjectForSwithPlace(Point position, List<DragonSwitchData> switchData)
		{
			Point[] points = { new Point(position.X - 1, position.Y), new Point(position.X, position.Y + 1), 
				new Point(position.X + 1, position.Y), new Point(position.X, position.Y - 1) };

			var availableObjects = new List<BaseGameObject>();
			foreach (Point point in points)
			{
				if (Assets.Scripts.Shared.Helper.CheckPointInsideGrid(point, _GridDimension.DimX, _GridDimension.DimY))
				{
					BaseGameObject baseObject = _GamePlayHelper.GetGameObjectByPoint(point);

					if (switchData.Find((DragonSwitchData e) => { return e.TargetObject == baseObject; }) != null)
					{
						continue;
					}

					if (baseObject != null)
					{
						if (baseObject.ObjectGroup == ObjectGroupEnum.Gem || baseObject.ObjectGroup == ObjectGroupEnum.PowerUps)
						{
							availableObjects.Add(baseObject);
						}
					}
				}
			}

			if (availableObjects.Count == 0)
			{
				return null;
			}

			return _dataProvider.RandomProvider.GetRandomInArray(availableObjects.ToArray());
		}
	}

	/// <summary>
	/// Pairs a captured dragonling with the object it will trade cells with.
	/// </summary>
	class DragonSwitchData
	{
		public readonly BaseGameObject Dragon;
		public readonly BaseGameObject TargetObject;

		public DragonSwitchData(BaseGameObject capturedDragonling, BaseGameObject targetObject)
		{
			Dragon = capturedDragonling;
			TargetObject = targetObject;
		}
	}
    
}
