/*
 * Runs the arrow-and-prism combo in two phases. Starting a run damages every tracked cell and
 * replaces each gem of the tracked arrow's color with a new arrow held in _autoExplodedPowerUps.
 * When the supervisor reports that movement stopped, the surviving arrows go to WorkerPowerUps
 * with a delay measured from their creation. Once WorkerPowerUps reports completion, or if nothing
 * is left and nothing is pending, NotifyWorkerScoreFinal resets the shared combo flag and raises
 * the end notifications.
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
    class WorkerPowerUpsComboArrowPrism : BaseWorker
    {
        /// <summary>
        /// Arrows created on former gem cells in this run. They wait here until movement stops.
        /// </summary>
        private readonly List<BaseGameObject> _autoExplodedPowerUps;

        /// <summary>
        /// Set while handed-off arrows are being processed. It keeps an empty list from ending the
        /// run before WorkerPowerUps finishes.
        /// </summary>
        private bool _isWaitingAutoExplosion;

        #region Dependencies

        private WorkerPowerUps _powerUpsWorker;
        private IObjectStorage<BaseGameObject> _objectsStorage;
        
#endregion

        #region Properties from Settings

        /// <summary>
        /// Time.time when the arrows were created. ExplodeAddedPowerUps uses it to derive the
        /// explosion delay.
        /// </summary>
        private float _waitExplosionStartTime;
        #endregion

        public WorkerPowerUpsComboArrowPrism(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _autoExplodedPowerUps = new List<BaseGameObject>();
            _objectsStorage = CellSuperVisor.ObjectStorage;
            // Lifetime subscription to supervisor notifications, filtered in the handler by
            // validation and by message text.
            cellSuperVisor.Changed += OnStopObjectsMovement;
        }

        protected override void UpdateChangedCallBack(object sender, EventArgs e) { }

        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            // The IsInWork check stops a running combo from being restarted, since the second
            // validation clause still passes during a run.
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
            // The first clause starts a new run when no combo is active. The second keeps this
            // worker responding while its own run is in progress.
            if (!CellSuperVisor.IsComboMode && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboArrowPrism)
                return true;
            
            if(CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboArrowPrism && IsInWork)
                return true;
            
            return false;
        }

        #region Event Handlers

        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if(!CheckValidationForPreUpdate()) return;

            // Only the movement-stop message moves the run into its explosion phase.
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
            
            // This variable holds the tracked arrow, and its color picks the gems to convert.
            BaseGameObject powerUpPrism = trackedObjects.Find(o => o.ObjectType == ObjectTypeEnum.PowerUpArrow);

            foreach (Point point in trackedPoints)
            {
                Cell currentCell = CellSuperVisor.Container[point.X, point.Y];
                currentCell.DamageGamePlayObject();
            }

            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpPrism, null);

            // get gems
            var gameObjectGems =
                _GamePlayHelper.GetGameObjectsByColorAndGroup(powerUpPrism.Color, ObjectGroupEnum.Gem);
            
            // if gem was found - explode it immediately and add arrow on this place
            if (gameObjectGems.Count > 0)
            {
                var gemCount = gameObjectGems.Count;
                while (gameObjectGems.Count > gemCount)
                {
                    var randomIndex =
                        CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0, gameObjectGems.Count);
                    gameObjectGems.RemoveAt(randomIndex);
                }

                // Each listed gem is destroyed and an arrow of the same color is created at its
                // coordinates, then queued for the explosion phase.
                foreach (var gameObjectGem in gameObjectGems)
                {
                    Cell currentCell = CellSuperVisor.Container[gameObjectGem.CoordinateX, gameObjectGem.CoordinateY];
                    currentCell.DestroyGamePlayObject();

                    BaseGameObject addGameObject;
                    _objectsStorage.AddGameObject(
                        new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, gameObjectGem.Color),
                        gameObjectGem.Coordinates, out addGameObject, true);

                    _autoExplodedPowerUps.Add(addGameObject);   
                }
                // Set only when gems were converted. With no matching gems, the list stays empty
                // and the explosion phase ends the run immediately.
                _waitExplosionStartTime = Time.time;
            }
            CellSuperVisor.IsClosedUpdate = false;
        }

        #endregion

        #region Explosion Methods

        private void ExplodeAddedPowerUps()
        {
            // refresh all objects in the list - they could be removed earlier
            _GamePlayHelper.RefreshObjectsList(_autoExplodedPowerUps);

            if (_autoExplodedPowerUps.Count > 0)
            {
                // Example: arrows created at t=3.0 and movement stopping at t=3.5 give a delay of
                // 1.0 s. If movement stops after t=4.5, the result is clamped to 0.
                float appearingDelay = 1.5f - (Time.time - _waitExplosionStartTime);
                float delay = appearingDelay > 0 ? appearingDelay : 0;
                _isWaitingAutoExplosion = true;
                // Subscribed before Process runs so completion is caught. The handler unsubscribes
                // itself.
                _powerUpsWorker.Changed += PowerUpsWorkerAutoExplosionCompleted;
                foreach (var powerUp in _autoExplodedPowerUps)
                {
                    _powerUpsWorker.Process(powerUp, delay);
                }

                CellSuperVisor.StartCoroutine(PlaySound(ObjectTypeEnum.PowerUpArrow, delay));

                // Emptied after the hand-off so these arrows are not processed again.
                _autoExplodedPowerUps.Clear();
            }
            else if (!_isWaitingAutoExplosion)
            {
                // Ends the run only when no arrows remain and none are still being processed. If a
                // hand-off is pending, the completion handler ends the run instead.
                NotifyWorkerScoreFinal();
            }
        }

        /// <summary>
        /// Waits the explosion delay on a supervisor coroutine, then plays the arrow damage sound.
        /// </summary>
        private IEnumerator PlaySound(ObjectTypeEnum powerUpType, float time)
        {
            yield return new WaitForSeconds(time);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(powerUpType, null);
        }

        private void PowerUpsWorkerAutoExplosionCompleted(object sender, EventArgsGeneric<object> e)
        {
            // The handler unsubscribes and clears the waiting flag before finishing, so the run
            // can end and later messages are ignored.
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
        /// Releases the shared IsComboMode flag so another combo can validate, then raises the
        /// CustomUpdate message followed by the completion message.
        /// </summary>
        private void NotifyWorkerScoreFinal()
        {
            IsInWork = false;
            IsActive = false;
            CellSuperVisor.IsComboMode = false;
            OnChanged("Open CustomUpdate after Knife Bash", null);
            OnChanged("Worker actions completed", null);
        }

        #endregion
    }
}
