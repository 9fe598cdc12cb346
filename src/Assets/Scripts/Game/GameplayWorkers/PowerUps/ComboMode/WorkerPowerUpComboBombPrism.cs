/*
 * Runs the bomb-and-prism combo in two phases. When the supervisor's play mode is this combo and
 * no combo is active, PreUpdateManageWorker sets the shared combo flag, damages every tracked
 * cell, and replaces each gem of the tracked bomb's color with a new bomb kept in
 * _autoExplodedPowerUps. Later, the supervisor's Changed event reports that movement stopped, and
 * ExplodeAddedPowerUps hands the surviving bombs to WorkerPowerUps with a delay. When
 * WorkerPowerUps reports completion, or nothing is left to explode, NotifyWorkerScoreFinal resets
 * the flags and announces the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    class WorkerPowerUpComboBombPrism : BaseWorker
    {
        /// <summary>
        /// Bombs created on former gem cells during the current run. ConfigureAndRunCommands fills
        /// it, and it is emptied once its bombs are handed to WorkerPowerUps.
        /// </summary>
        private readonly List<BaseGameObject> _autoExplodedPowerUps;

        /// <summary>
        /// True while handed-off bombs are being processed by WorkerPowerUps.
        /// </summary>
        private bool _isWaitingAutoExplosion;

        #region Dependencies

        /// <summary>
        /// Looked up from the supervisor on the first run, so it stays null until
        /// PreUpdateManageWorker has run once.
        /// </summary>
        private WorkerPowerUps _powerUpsWorker;
        private IObjectStorage<BaseGameObject> _objectsStorage;
        
#endregion

        #region Properties from Settings

        /// <summary>
        /// Time.time when the bombs were created. ExplodeAddedPowerUps measures the elapsed time
        /// from this value to derive the explosion delay.
        /// </summary>
        private float _waitExplosionStartTime;
        #endregion

        public WorkerPowerUpComboBombPrism(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _autoExplodedPowerUps = new List<BaseGameObject>();
            _objectsStorage = CellSuperVisor.ObjectStorage;
            // Subscribes to supervisor notifications for this object's whole lifetime. The handler
            // filters them by validation and by message text.
            cellSuperVisor.Changed += OnStopObjectsMovement;
        }

        protected override void UpdateChangedCallBack(object sender, EventArgs e) { }

        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            // The IsInWork check keeps a second pre-update from restarting the combo, because
            // validation still passes while a run is in progress.
            if (!CheckValidationForPreUpdate() || IsInWork) return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();
            IsInWork = true;
            // Once IsComboMode is set, the first validation clause fails, so only a running
            // instance passes, through its IsInWork clause.
            CellSuperVisor.IsComboMode = true;
            
            if (_powerUpsWorker == null)
                _powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;

            ConfigureAndRunCommands(trackedPoints, trackedObjects);
        }

        protected override bool CheckValidationForPreUpdate()
        {
            // The first clause starts a fresh run: the mode is this combo and no combo is active.
            // The second clause lets the current run keep reacting to movement-stop events after
            // IsComboMode has been set.
            if (!CellSuperVisor.IsComboMode && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboBombPrism)
                return true;
            
            if(CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboBombPrism && IsInWork)
                return true;
            
            return false;
        }

        #region Event Handlers

        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if(!CheckValidationForPreUpdate()) return;

            // Only the movement-stop message starts the explosion phase; other supervisor
            // notifications are ignored.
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
            
            // This variable holds the tracked bomb, and its color selects which gems are
            // converted.
            BaseGameObject powerUpPrism = trackedObjects.Find(o => o.ObjectType == ObjectTypeEnum.PowerUpBomb);

            foreach (Point point in trackedPoints)
            {
                Cell currentCell = CellSuperVisor.Container[point.X, point.Y];
                currentCell.DamageGamePlayObject();
            }

            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpPrism, null);

            // get gems
            var gameObjectGems =
                _GamePlayHelper.GetGameObjectsByColorAndGroup(powerUpPrism.Color, ObjectGroupEnum.Gem);
            
            // if gem was found - explode it immediately and add bomb on this place
            if (gameObjectGems.Count > 0)
            {
                var gemCount = gameObjectGems.Count;
                while (gameObjectGems.Count > gemCount)
                {
                    var randomIndex =
                        CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0, gameObjectGems.Count);
                    gameObjectGems.RemoveAt(randomIndex);
                }

                // Each gem in the list is destroyed and replaced by a bomb of the same color at
                // its coordinates. The new object comes back through the out parameter and is
                // queued for the later explosion.
                foreach (var gameObjectGem in gameObjectGems)
                {
                    Cell currentCell = CellSuperVisor.Container[gameObjectGem.CoordinateX, gameObjectGem.CoordinateY];
                    currentCell.DestroyGamePlayObject();

                    BaseGameObject addGameObject;
                    _objectsStorage.AddGameObject(
                        new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, gameObjectGem.Color),
                        gameObjectGem.Coordinates, out addGameObject, true);

                    _autoExplodedPowerUps.Add(addGameObject);   
                }
                // Recorded only when gems were converted. If no gems matched, the list stays empty
                // and the explosion phase ends the run at once.
                _waitExplosionStartTime = Time.time;
            }
            CellSuperVisor.IsClosedUpdate = false;
        }

        #endregion

        #region Explosion Methods

        private void ExplodeAddedPowerUps()
        {
            // Ignores repeat movement-stop events while handed-off bombs are still running, so
            // they are not processed again and the completion handler is not subscribed a second
            // time.
            if (_isWaitingAutoExplosion) return;

            // refresh all objects in the list - they could be removed earlier
            _GamePlayHelper.RefreshObjectsList(_autoExplodedPowerUps);

            if (_autoExplodedPowerUps.Count > 0)
            {
                // Example: bombs created at t=10.0 and movement stopping at t=10.4 give a delay of
                // 1.1 s, so the explosions start 1.5 s after creation. If movement stops at
                // t=12.0, the value is negative and is clamped to 0.
                float appearingDelay = 1.5f - (Time.time - _waitExplosionStartTime);
                float delay = appearingDelay > 0 ? appearingDelay : 0;
                _isWaitingAutoExplosion = true;
                // Subscribed before Process is called, so a completion raised during processing is
                // not missed. The handler removes itself.
                _powerUpsWorker.Changed += PowerUpsWorkerAutoExplosionCompleted;
                foreach (var powerUp in _autoExplodedPowerUps)
                {
                    _powerUpsWorker.Process(powerUp, delay);
                }

                CellSuperVisor.StartCoroutine(PlaySound(ObjectTypeEnum.PowerUpBomb, delay));

                // Cleared after the hand-off so the same bombs are never processed twice.
                _autoExplodedPowerUps.Clear();
            }
            else
            {
                // No bombs were created, or all were already removed by the refresh, so the run
                // ends without waiting.
                NotifyWorkerScoreFinal();
            }
        }

        /// <summary>
        /// Coroutine run on the supervisor. It waits the same delay as the explosions, then plays
        /// the bomb damage sound.
        /// </summary>
        private IEnumerator PlaySound(ObjectTypeEnum powerUpType, float time)
        {
            yield return new WaitForSeconds(time);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(powerUpType, null);
        }

        private void PowerUpsWorkerAutoExplosionCompleted(object sender, EventArgsGeneric<object> e)
        {
            // Only the completion message ends the run. The handler unsubscribes first, so later
            // WorkerPowerUps completions no longer reach this worker.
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
        /// Clears IsInWork, IsActive and the shared IsComboMode flag, which lets a new combo pass
        /// validation, then raises the two end notifications in a fixed order.
        /// </summary>
        private void NotifyWorkerScoreFinal()
        {
            IsInWork = false;
            IsActive = false;
            CellSuperVisor.IsComboMode = false;
            OnChanged("Open CustomUpdate after Sword Bash", null);
            OnChanged("Worker actions completed", null);
        }

        #endregion
    }
}
