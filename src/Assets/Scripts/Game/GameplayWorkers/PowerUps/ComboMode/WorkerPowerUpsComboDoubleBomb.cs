using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    /// <summary>
    /// This worker explodes the two selected bombs, creates an additional timed bomb and activates it
    /// In our project it is bomb plus bomb combo, so worker is correspondingly named
    /// </summary>
    internal class WorkerPowerUpsComboDoubleBomb : BaseWorker
    {
        /// <summary>
        /// Bombs made by the combo wait here until the movement stops. The list is cleared once
        /// they are handed to the power-ups worker, so a later combo does not explode them again.
        /// </summary>
        private readonly List<BaseGameObject> _autoExplodedPowerUps;

        private bool _isWaitingAutoExplosion;

        /// <summary>
        /// For bombs explosion we need to call PowerUps worker
        /// </summary>
        private WorkerPowerUps _powerUpsWorker;

        /// <summary>
        /// Local instance of object storage for creating bombs
        /// </summary>
        private IObjectStorage<BaseGameObject> _objectsStorage;

        /// <summary>
        /// Field for tracking explosion wait time. We need to concatenate explosion sound and actual explosion
        /// </summary>
        private float _waitExplosionStartTime;

        /// <summary>
        /// The subscription to Changed is made once, for the worker's whole life. Every supervisor
        /// change reaches OnStopObjectsMovement, which filters itself through
        /// CheckValidationForPreUpdate.
        /// </summary>
        public WorkerPowerUpsComboDoubleBomb(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _autoExplodedPowerUps = new List<BaseGameObject>();
            //we need local instance of object storage
            _objectsStorage = CellSuperVisor.ObjectStorage;
            //In the end of bombs movement we prepare and destroy random destroyable object 
            //and do explosion of bombs and receive bonuses for this actions - score changes, counters changes
            cellSuperVisor.Changed += OnStopObjectsMovement;
        }

        /// <summary>
        /// This method may be overriden in descendant workers. The subscriptions are made with it in the base class
        /// Now it does nothing
        /// </summary>
        protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// This method overriden in the descendant. The subscriptions are made with it in the base class
        /// It must do some stuff on PreUpdate Cycle
        /// </summary>
        protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
        {
            if (!CheckValidationForPreUpdate() || IsInWork)
            {
                return;
            }
            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        /// <summary>
        /// This worker activates when in CSV combo mode is true
        /// Here we make additional check for only current game play mode activation
        /// </summary>
        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            //this zero state clears and self activates worker
            SetDefaultState();
            // IsInWork must be set before combo mode turns on. After that, only the second branch
            // of CheckValidationForPreUpdate keeps the movement-stop callback passing.
            IsInWork = true;
            //change active mode to combo prevents other workers activation, we would not have interruptions from their side
            CellSuperVisor.IsComboMode = true;

            if (_powerUpsWorker == null)
            {
                // The worker is looked up once and cached for later combos.
                _powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;
            }

            ConfigureAndRunCommands(trackedPoints, trackedObjects);
        }

        /// <summary>
        /// The logic says that before this worker starts checking of objects on the field
        /// the CSV is not in combo mode and no other workers is in work
        /// Generally we check the activity mode from CSV and command state 
        /// </summary>
        protected override bool CheckValidationForPreUpdate()
        {
            // The first branch admits the start while combo mode is still off. Once
            // PreUpdateManageWorker sets IsComboMode, only the IsInWork branch keeps the worker
            // valid.
            if (!CellSuperVisor.IsComboMode
                && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboDoubleBombs)
            {
                return true;
                //for tab case when CSV doesnot have combo
            }
            if (CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboDoubleBombs
                    && IsInWork)
            {
                return true;
            }
            //NOTE: worker can skip other Tab stages and start with combo it is like using direct custom update request
            return false;
        }

        /// <summary>
        /// From here we catch the end of bombs movement
        /// </summary>
        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if (!CheckValidationForPreUpdate())
            {
                return;
            }
            // Only this exact info string starts the delayed explosion. Other Changed messages are
            // ignored.
            if (e.Info == "Movement stop but workers probably still work")
            {
                IsInWork = true;
                //wait until first rockets explode
                CellSuperVisor.StartCoroutine(ExcplodePowerUpsWithDelay());
            }
        }

        /// <summary>
        /// We need this delay for blocks animation and explosion sounds on different platforms
        /// </summary>
        private IEnumerator ExcplodePowerUpsWithDelay()
        {
            yield return new WaitForSeconds(0.3f);
            IsActive = true;
            ExplodeAddedPowerUps();
        }

        /// <summary>
        /// We create random object on the field, it would be destroyable one
        /// Destroy it and create bomb here
        /// Also subscribe to explosion 
        /// </summary>
        private void ConfigureAndRunCommands(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            // The handler is subscribed before Process runs, so a Changed raised during these
            // calls is not missed.
            _powerUpsWorker.Changed += PowerUpsWorkerComboCompleted;
            foreach (BaseGameObject trackedObject in trackedObjects)
            {
                _powerUpsWorker.Process(trackedObject);
            }
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpBomb);

            // At least two tracked objects are required, because indices 0 and 1 are read. Gems of
            // the second colour are added only when it differs, so two same-coloured bombs do not
            // list the same gems twice.
            List<BaseGameObject> objects = _GamePlayHelper.GetGameObjectsByColorAndGroup(trackedObjects[0].Color
                                                                                        , ObjectGroupEnum.Gem);
            if (trackedObjects[0].Color != trackedObjects[1].Color)
            {
                
                objects.AddRange(_GamePlayHelper.GetGameObjectsByColorAndGroup(trackedObjects[1].Color
                                                                                , ObjectGroupEnum.Gem));
            }

            // With no gem of either colour no bomb is made. ExplodeAddedPowerUps then finds an
            // empty list and finishes the combo directly.
            if (objects.Count > 0)
            {
                int rndInt = CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0, objects.Count);
                BaseGameObject rndObject = objects[rndInt];
                //we found random object and prepare to replace it
                //destroy with normal sequence old object
                Cell cell = CellSuperVisor.Container[rndObject.CoordinateX, rndObject.CoordinateY];
                // The old gem goes through the cell's normal destroy sequence before the bomb is
                // placed at the same coordinates.
                cell.DestroyGamePlayObject();

                BaseGameObject bomb;
                //create new bomb
                _objectsStorage.AddGameObject(new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb
                                                                    , rndObject.Color), rndObject.Coordinates, out bomb, true);
                //add bomb to list of objects to process for explosion
                _autoExplodedPowerUps.Add(bomb);
                // This starts the one-second countdown used in ExplodeAddedPowerUps.
                _waitExplosionStartTime = Time.time;
            }
        }

        /// <summary>
        /// Flow of events here
        /// For speed up we remove it from subscription and set false for check property
        /// It means other workers could do actions on this frame
        /// NOTE: in very special cases if bombs do not prepare objects for explosions 
        /// worker will take totaly destroyshuffle... so it may cause strange behaviur
        /// the other way it prevent lags 
        /// </summary>
        private void PowerUpsWorkerComboCompleted(object sender, EventArgsGeneric<object> e)
        {
            if (e.Info == "Worker actions completed")
            {
                _powerUpsWorker.Changed -= PowerUpsWorkerComboCompleted;
                CellSuperVisor.IsClosedUpdate = false;
            }
        }

        private void ExplodeAddedPowerUps()
        {
            // The list is refreshed before the count check, so it can become empty here and the
            // combo then finishes without extra explosions.
            _GamePlayHelper.RefreshObjectsList(_autoExplodedPowerUps);
            if (_autoExplodedPowerUps.Count > 0)
            {
                // The remaining delay is 1 s minus the time since the bomb was created, floored at
                // 0. Created at 10.0 and now 10.3 gives 0.7 s. After 1.2 s it gives 0.
                float tempTime = 1f - (Time.time - _waitExplosionStartTime);
                float time = (tempTime > 0) ? tempTime : 0;
                _isWaitingAutoExplosion = true;
                _powerUpsWorker.Changed += PowerUpsWorkerAutoExplosionCompleted;
                foreach (BaseGameObject tempPowerUp in _autoExplodedPowerUps)
                {
                    _powerUpsWorker.Process(tempPowerUp, time);
                }
                // The sound waits the same delay so it lines up with the explosion.
                CellSuperVisor.StartCoroutine(PlaySound(ObjectTypeEnum.PowerUpBomb, time));
                _autoExplodedPowerUps.Clear();
            }
            else if (!_isWaitingAutoExplosion)
            {
                //just prepare and destroy, but without additional bombs
                NotifyWorkerScoreFinal();
            }

        }

        private IEnumerator PlaySound(ObjectTypeEnum powerUpType, float time)
        {
            yield return new WaitForSeconds(time);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(powerUpType);
        }

        private void PowerUpsWorkerAutoExplosionCompleted(object sender, EventArgsGeneric<object> e)
        {
            if (e.Info == "Worker actions completed")
            {
                _powerUpsWorker.Changed -= PowerUpsWorkerAutoExplosionCompleted;
                _isWaitingAutoExplosion = false;
                NotifyWorkerScoreFinal();
            }
        }

        /// <summary>
        /// We notify DORRAVEL that all tab work is done and it cand do some of its work if needed
        /// </summary>
        private void NotifyWorkerScoreFinal()
        {
            // Flags and combo mode are reset before the events, so listeners see the worker idle.
            IsInWork = false;
            IsActive = false;
            //toggle combo state in CSV
            CellSuperVisor.IsComboMode = false;

            // CustomUpdate is opened before completion is announced.
            OnChanged("Open CustomUpdate after double Bombs combo processing", null);
            OnChanged("Worker actions completed", null);
        } 
    }
}
