/*
 * Runs the double-arrow combo in two phases. Starting a run fires both tracked arrows at once,
 * then picks one random gem of either arrow's color and replaces it with a new arrow. When that
 * first batch completes, IsClosedUpdate is cleared. A later movement-stop hands the new arrow to
 * WorkerPowerUps with a delay of up to one second from its creation. That second completion, or an
 * empty list with nothing pending, resets the combo flags and raises the end notifications.
 */
using System;
using System.Collections;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Shared;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    class WorkerPowerUpsComboDoubleArrow : BaseWorker
    {
        /// <summary>
        /// Holds the single arrow created from a gem, or nothing if no gem matched.
        /// </summary>
        private readonly List<BaseGameObject> _autoExplodedPowerUps;

        /// <summary>
        /// True while the created arrow is being processed. It keeps an empty list from ending the
        /// run early.
        /// </summary>
        private bool _isWaitingAutoExplosion;

        #region Dependencies

        private WorkerPowerUps _powerUpsWorker;
        private IObjectStorage<BaseGameObject> _objectsStorage;
        
#endregion

        #region Properties from Settings

        /// <summary>
        /// Time.time when the gem was converted, used to compute the explosion delay.
        /// </summary>
        private float _waitExplosionStartTime;
        #endregion

        public WorkerPowerUpsComboDoubleArrow(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _autoExplodedPowerUps = new List<BaseGameObject>();
            _objectsStorage = CellSuperVisor.ObjectStorage;
            // Lifetime subscription to supervisor notifications. The handler reacts only to the
            // movement-stop message during a valid run.
            cellSuperVisor.Changed += OnStopObjectsMovement;
        }

        protected override void UpdateChangedCallBack(object sender, EventArgs e) { }

        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            // The IsInWork check prevents a restart while the run is in progress.
            if (!CheckValidationForPreUpdate() || IsInWork) return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();
            IsInWork = true;
            CellSuperVisor.IsComboMode = true;
            
            if (_powerUpsWorker == null)
                _powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;

            ConfigureAndRunCommands(trackedPoints, trackedObjects);
        }

        protected override bool CheckValidationForPreUpdate()
        {
            // The second clause keeps the running instance valid after IsComboMode has been set.
            if (!CellSuperVisor.IsComboMode && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboDoubleArrows)
                return true;
            
            if(CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboDoubleArrows && IsInWork)
                return true;
            
            return false;
        }

        #region Event Handlers

        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if(!CheckValidationForPreUpdate()) return;

            if (e.Info == "Movement stop but workers probably still work")
            {
                IsActive = true;
                ExplodeAddedPowerUps();
            }
        }

#endregion

        #region Command Methods

        private void ConfigureAndRunCommands(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            // Subscribed before the arrows are processed, so completion of this first batch is
            // seen.
            _powerUpsWorker.Changed += PowerUpsWorkerComboCompleted;

            // Both arrows fire with zero delay. The code below reads entries 0 and 1, so the list
            // needs at least two objects.
            foreach (BaseGameObject powerUp in trackedObjects)
            {
                _powerUpsWorker.Process(powerUp, 0);
            }
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpArrow, null);

            // added block to convert one random gem to arrow if it exists
            var gemsGameObjects =
                _GamePlayHelper.GetGameObjectsByColorAndGroup(trackedObjects[0].Color, ObjectGroupEnum.Gem);
            // if another color
            if (trackedObjects[0].Color != trackedObjects[1].Color)
            {
                // The second color's gems are added only when the colors differ, so two
                // same-colored arrows do not list each gem twice.
                gemsGameObjects.AddRange(
                    _GamePlayHelper.GetGameObjectsByColorAndGroup(trackedObjects[1].Color, ObjectGroupEnum.Gem));
            }

            // if gem was found - explode it immediately and add arrow on this place
            if (gemsGameObjects.Count > 0)
            {
                // Only one gem is converted, chosen by the data provider's random source from the
                // combined list.
                var randomIndex = CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0,
                    gemsGameObjects.Count);
                var gameObjectGem = gemsGameObjects[randomIndex];
                Cell currentCell = CellSuperVisor.Container[gameObjectGem.CoordinateX, gameObjectGem.CoordinateY];
                currentCell.DestroyGamePlayObject();
                BaseGameObject addGameObject;
                _objectsStorage.AddGameObject(
                    new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, gameObjectGem.Color),
                    gameObjectGem.Coordinates, out addGameObject, true);

                _autoExplodedPowerUps.Add(addGameObject);
                // Recorded only when a gem was converted. Without one, the explosion phase finds
                // an empty list and ends the run.
                _waitExplosionStartTime = Time.time;
            }
        }

        private void PowerUpsWorkerComboCompleted(object sender, EventArgsGeneric<object> e)
        {
            if (e.Info == "Worker actions completed")
            {
                _powerUpsWorker.Changed -= PowerUpsWorkerComboCompleted;
                // Completion of the first batch only clears IsClosedUpdate. The run stays in work
                // until the created arrow has exploded.
                CellSuperVisor.IsClosedUpdate = false;
            }
        }

        #endregion

        #region Explosion Methods

        private void ExplodeAddedPowerUps()
        {
            // refresh all objects in the list - they could be removed earlier
            _GamePlayHelper.RefreshObjectsList(_autoExplodedPowerUps);

            if (_autoExplodedPowerUps.Count > 0)
            {
                // This window is shorter than in the bomb and prism combos. An arrow created at
                // t=5.0 with movement stopping at t=5.3 waits 0.7 s; after t=6.0 the delay is 0.
                float appearingDelay = 1.0f - (Time.time - _waitExplosionStartTime);
                float delay = appearingDelay > 0 ? appearingDelay : 0;
                _isWaitingAutoExplosion = true;
                // Subscribed before Process so completion of the created arrow is caught.
                _powerUpsWorker.Changed += PowerUpsWorkerAutoExplosionCompleted;
                foreach (var powerUp in _autoExplodedPowerUps)
                {
                    _powerUpsWorker.Process(powerUp, delay);
                }

                CellSuperVisor.StartCoroutine(PlaySound(ObjectTypeEnum.PowerUpArrow, delay));

                // Emptied after the hand-off so the arrow is not processed twice.
                _autoExplodedPowerUps.Clear();
            }
            else if (!_isWaitingAutoExplosion)
            {
                // Ends the run only when nothing remains and nothing is pending. Otherwise the
                // completion handler ends it.
                NotifyWorkerScoreFinal();
            }
        }

        /// <summary>
        /// Plays the arrow damage sound after the same delay as the explosion, on a supervisor
        /// coroutine.
        /// </summary>
        private IEnumerator PlaySound(ObjectTypeEnum powerUpType, float time)
        {
            yield return new WaitForSeconds(time);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(powerUpType, null);
        }

        private void PowerUpsWorkerAutoExplosionCompleted(object sender, EventArgsGeneric<object> e)
        {
            // The handler unsubscribes and clears the waiting flag before finishing the run.
            if (e.Info == "Worker actions completed")
            {
                _powerUpsWorker.Changed -= PowerUpsWorkerAutoExplosionCompleted;
                _isWaitingAutoExplosion = false;
                NotifyWorkerScoreFinal();
            }
        }

        #endregion

        #region Notify Methods

        /// <summary>
        /// Resets the run flags and the shared IsComboMode flag, then raises the CustomUpdate
        /// message followed by the completion message.
        /// </summary>
        private void NotifyWorkerScoreFinal()
        {
            IsInWork = false;
            IsActive = false;
            CellSuperVisor.IsComboMode = false;
            OnChanged("Open CustomUpdate after Double Throw", null);
            OnChanged("Worker actions completed", null);
        }

        #endregion
    }
}
