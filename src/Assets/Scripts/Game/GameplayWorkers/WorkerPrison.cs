/*
 * Wears down prison doors by the number of tracked gems and power-ups on each pre-update when the
 * prison-door feature is on, and frees prisoners when a door is destroyed. A door that reaches
 * zero gems left subscribes to its own Changed event; on the destroyed event it damages prisoners
 * near it. All damaged objects go into one GameObjectsPack, and the worker stays active until that
 * pack completes. A "movement stop" board event resets the worker state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerPrison : BaseWorker
	{
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;
        /// <summary>
        /// Holds every door and prisoner being damaged; its Completed event clears IsActive.
        /// </summary>
        private GameObjectsPack _prisonObjectsPack;

        public WorkerPrison(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
            _objectsStorage = cellSuperVisor.ObjectStorage;

		    // The constructor subscribes to Changed to hear the movement-stop event handled in
		    // OnStopObjectsMovement.
		    CellSuperVisor.Changed += OnStopObjectsMovement;

            _prisonObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
            _prisonObjectsPack.Completed += PrisonObjectsDamageCompleted;
	    }

		#region Overrides of BaseWorker
		/// <summary>
		/// Update event procedure
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Arguments</param>
		protected override void UpdateChangedCallBack(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Validation for PreUpdate
		/// </summary>
		/// <returns>YES-in case if PreUpdate should be processes</returns>
		protected override bool CheckValidationForPreUpdate()
		{
			if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPrisonDoor))
			{
				return true;
			}

			return false;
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

			List<BaseGameObject> prisonDoors = trackedObjects.FindAll(e => e.ObjectGroup == ObjectGroupEnum.PrisonDoor);
			// Gems and power-ups are counted here because each one lowers every door by one.
			List<BaseGameObject> gemsAndPowerups = trackedObjects.FindAll(e => (e.ObjectGroup == ObjectGroupEnum.Gem ||
																				e.ObjectGroup == ObjectGroupEnum.PowerUps));

			foreach (var prisonDoor in prisonDoors)
			{
				// Every door gets the full count. Example: with 3 gems and 1 power-up tracked, a
				// door with 5 gems left drops to 1, and one with 2 gems left drops to 0.
				Process(prisonDoor, gemsAndPowerups.Count);
			} 
		}

		public void Process(BaseGameObject gameObject, int damage)
		{
            var prisonDoor = gameObject as PrisonDoor;
		    // Only doors in the Normal state are processed; a door already being damaged is
		    // skipped.
		    if (prisonDoor.State != GameObjectState.Normal)
		    {
                return;
		    }

			IsActive = true;

			// Math.Max keeps the counter from going below zero when the damage is larger than what
			// is left.
			prisonDoor.GemsLeft = Math.Max(0, prisonDoor.GemsLeft - damage);

			if (prisonDoor.GemsLeft == 0)
            {
                // At zero the door waits for its destroyed event to free the prisoners.
                prisonDoor.Changed += PrisonDoorDestroyed;
            }

            _prisonObjectsPack.AddObject(prisonDoor);

            Cell cell = CellSuperVisor.Container[prisonDoor.Coordinates.X, prisonDoor.Coordinates.Y];
            cell.DamageGamePlayObject();

            SpecialPoints.Add(prisonDoor.Coordinates);
        }

        private void PrisonDoorDestroyed(object sender, EventArgsSimple e)
        {
            if (e.Info == "Game Object Destroyed Event")
            {
                var prisonDoor = sender as PrisonDoor;
                

                // Unsubscribing here makes the handler free each door's prisoners only once.
                prisonDoor.Changed -= PrisonDoorDestroyed;

				IsActive = true;


                List<BaseGameObject> prisoners = _GamePlayHelper.GetPrisonersNear(prisonDoor.Coordinates);
                foreach (var cellGamePlayObject in prisoners)
                {
                    Cell prisonerCell = CellSuperVisor.Container[cellGamePlayObject.CoordinateX, cellGamePlayObject.CoordinateY];
                    // Prisoners join the same pack, so the pack completes only after their damage
                    // has finished too.
                    _prisonObjectsPack.AddObject(prisonerCell.GamePlayObject);

                    prisonerCell.DamageGamePlayObject();
                }
			}
        }

        private void PrisonObjectsDamageCompleted(object sender, EventArgs e)
        {
            // IsActive is cleared only once the pack reports it is no longer active.
            if (!_prisonObjectsPack.IsActive)
            {
                IsActive = false;
            }
        }

        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Movement stop but workers probably still work")
            {
				SetDefaultState();
            }
        }
		#endregion
	}
}
