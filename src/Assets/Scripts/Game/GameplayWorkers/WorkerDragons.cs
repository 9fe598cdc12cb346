/*
 * Works out dragon damage on each pre-update pass when dragons or a boss take part in the game.
 * Tracked gems and power-ups hurt tracked dragons: each such dragon loses that many gems, and its
 * player damage is removed from TotalDamage. Untracked dragons with damage play an attack
 * animation, and the most common type among them sets DragonsAttackType. MaxDamage sums the damage
 * of every dragon that is not being destroyed. A shared pack clears IsActive when it raises
 * Completed, and a movement-stop event resets the worker's default state.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerDragons : BaseWorker
	{
		public GameObjectsPack _dragonsObjectsPack;

		public WorkerDragons(ICellSuperVisor cellSuperVisor) : base(cellSuperVisor)
		{
			CellSuperVisor.Changed += OnCellSuperVisorChanged;
			_dragonsObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
			_dragonsObjectsPack.Completed += DragonsObjectsDamageCompleted;
		}

		public int TotalDamage { get; private set; }

		/// <summary>
		/// Recomputed on every read from all Dragon-group objects on the field, skipping destroying
		/// and destroyed ones. For example, dragons with damage 2 and 3 give 2 when the second one
		/// is destroyed.
		/// </summary>
		public int MaxDamage
		{
			get
			{
				int maxDamage = 0;

				List<BaseGameObject> gameObjectsByGroup = _GamePlayHelper.GetGameObjectsByGroup(ObjectGroupEnum.Dragon);
				foreach (BaseGameObject gameObject in gameObjectsByGroup)
				{
					Dragon dragon = gameObject as Dragon;
					if (dragon.State != GameObjectState.Destroying && dragon.State != GameObjectState.Destroyed)
					{
						maxDamage += dragon.PlayerDamage;
					}
				}

				return maxDamage;
			}
		}

		public WorldLocationType DragonsAttackType { get; private set; }

		protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override bool CheckValidationForPreUpdate()
		{
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragon) || CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithBoss))
            {
                return true;
            }

            return false;
		}

		protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
		{
			// Without a dragon or boss feature, TotalDamage is zeroed so nothing reads a stale
			// value.
			if (!this.CheckValidationForPreUpdate())
			{
				TotalDamage = 0;
				return;
			}

			this.PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
		}

		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
			this.SetDefaultState();
			// Every tracked dragon is hit with the same damage, which is the number of tracked
			// gems and power-ups.
			List<BaseGameObject> allDragons = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.Dragon);
			List<BaseGameObject> allGemsAndPowerUps = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps);
			TotalDamage = 0;
			DragonsAttackType = WorldLocationType.Undefined;
			List<BaseGameObject> gameFieldDragons = _GamePlayHelper.GetGameObjectsByGroup(ObjectGroupEnum.Dragon);
			DragonsAttackType = this.GetDragonsAttackType(trackedObjects, gameFieldDragons);

			// TotalDamage first sums all field dragons, then Process subtracts the tracked ones.
			// Example: field dragons A (2) and B (3) with A tracked end at 5 - 2 = 3.
			foreach (BaseGameObject gameObject in gameFieldDragons)
			{
				Dragon dragon = gameObject as Dragon;
				TotalDamage += dragon.PlayerDamage;
				if (!trackedObjects.Contains(gameObject) && dragon.PlayerDamage != 0)
				{
					dragon.StartAttackAnimation();
				}
			}

			foreach (BaseGameObject gameObject in allDragons)
			{
				this.Process(gameObject, allGemsAndPowerUps.Count);
			}
		}

		/// <summary>
		/// Counts untracked dragons per DragonType and returns the most common type, or Undefined
		/// if every dragon is tracked. Because the comparison is &gt;=, a tie goes to whichever
		/// type is enumerated later: 2 of type A and 2 of type B picks B when B comes second.
		/// </summary>
		private WorldLocationType GetDragonsAttackType(List<BaseGameObject> trackedObjects, List<BaseGameObject> gameFieldDragons)
		{
			Dictionary<WorldLocationType, int> dragonsTypesDamage = new Dictionary<WorldLocationType, int>();

			foreach (BaseGameObject gameObject in gameFieldDragons)
			{
				Dragon dragon = gameObject as Dragon;
				if (!trackedObjects.Contains(gameObject))
				{
					if (!dragonsTypesDamage.ContainsKey(dragon.DragonType))
					{
						dragonsTypesDamage.Add(dragon.DragonType, 0);
					}

					dragonsTypesDamage[dragon.DragonType]++;
				}
			}

			if (dragonsTypesDamage.Count == 0)
			{
				return WorldLocationType.Undefined;
			}

			WorldLocationType dragonsAttackType = WorldLocationType.Undefined;
			int currentDamage = 0;
			foreach (KeyValuePair<WorldLocationType, int> keyValuePair in dragonsTypesDamage)
			{
				if (keyValuePair.Value >= currentDamage)
				{
					dragonsAttackType = keyValuePair.Key;
					currentDamage = keyValuePair.Value;
				}
			}

			return dragonsAttackType;
		}

		public void Process(BaseGameObject gameObject, int damage)
		{
			Dragon dragon = gameObject as Dragon;
			// Dragons that are destroying, destroyed or otherwise not Normal are skipped and leave
			// TotalDamage unchanged.
			if (dragon.State != GameObjectState.Normal)
			{
				return;
			}

			IsActive = true;
			// Clamped at zero: GemsLeft 3 hit with damage 5 becomes 0, not -2.
			dragon.GemsLeft = System.Math.Max(0, dragon.GemsLeft - damage);
			_dragonsObjectsPack.AddObject(dragon);
			Cell dragonCell = CellSuperVisor.Container[dragon.Coordinates.X, dragon.Coordinates.Y];
			dragonCell.DamageGamePlayObject();
			// SpecialPoints makes the subtraction happen only once per coordinate, even if the
			// same position is processed twice in a pass.
			if (!SpecialPoints.Contains(dragon.Coordinates))
			{
				TotalDamage -= dragon.PlayerDamage;
			}

			SpecialPoints.Add(dragon.Coordinates);
		}

		private void DragonsObjectsDamageCompleted(object sender, System.EventArgs e)
		{
			IsActive = false;
		}

		private void OnCellSuperVisorChanged(object sender, BaseGameObjectEventArgs e)
		{
			// Only this event resets the state; other Info values are ignored.
			if (e.Info == "Movement stop but workers probably still work")
			{
				SetDefaultState();
			}
		}
	}
}
