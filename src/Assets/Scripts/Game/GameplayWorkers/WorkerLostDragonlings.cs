/*
 * Damages mother and lost dragonlings in pairs when either dragonling feature is on. On each
 * pre-update, tracked objects of the two groups are matched by index, and each matched object is
 * damaged once and has its point recorded. The worker stays active until the damage pack
 * completes, and a movement stop resets its state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers
{
    class WorkerLostDragonlings : BaseWorker
    {
        public WorkerLostDragonlings(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            #region [Standard]
            // On a movement stop the worker returns to its default state.
            CellSuperVisor.Changed += OnStopObjectsMovement;
            // Completion of this pack clears IsActive after the damaged dragonlings finish
            // processing.
            _lostDragonlingsObjectsPack = new Strategy.Classes.GameObjectsPack("Game Object Damage processing completed");
            _lostDragonlingsObjectsPack.Completed += LostDragonlingsDamageCompleted;
            #endregion
        }

        #region [Standard]
        /// <summary>
        /// Left empty, so this worker does nothing on update.
        /// </summary>
        protected override void UpdateChangedCallBack(object sender, EventArgs e)
        {
        }
        #endregion


        #region [Standard]
        protected override bool CheckValidationForPreUpdate()
        {
            // Either dragonling feature enables the worker.
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithMotherDragonling) || CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithLostDragonling))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region [Standard]
        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            if (!CheckValidationForPreUpdate())
            {
                return;
            }

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }
        #endregion

        #region [Standard]
        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();
            List<BaseGameObject> motherDragonlings = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.MotherDragonling);
            List<BaseGameObject> lostDragonlings = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.LostDragonling);

            // Damage happens only when at least one of each kind was tracked.
            if (motherDragonlings.Count == 0 || lostDragonlings.Count == 0) return;

            // Pairs by list index: with 3 mothers and 1 lost dragonling, only the first of each is
            // damaged.
            int elementsToProcess = Math.Min(motherDragonlings.Count, lostDragonlings.Count);
            for (int i = 0; i < elementsToProcess; i++)
            {
                Process(motherDragonlings[i]);
                Process(lostDragonlings[i]);
            }
        }
        #endregion

        #region [Standard]
        public void Process(BaseGameObject gameObject)
        {
            // An object whose point is already recorded is skipped, so each point is damaged once
            // per pass.
            if (SpecialPoints.Contains(gameObject.Coordinates))
            {
                return;
            }
            IsActive = true;

            _lostDragonlingsObjectsPack.AddObject(gameObject);
            Cell cell = CellSuperVisor.Container[gameObject.Coordinates.X, gameObject.Coordinates.Y];
            cell.DamageGamePlayObject();

            SpecialPoints.Add(gameObject.Coordinates);
        }
        #endregion

        #region [Standard]
        private void LostDragonlingsDamageCompleted(object sender, EventArgs e)
        {
            IsActive = false;
        }
        #endregion

        #region [Standard]
        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Movement stop but workers probably still work")
            {
                SetDefaultState();
            }
        }
        #endregion
        /// <summary>
        /// Collects damaged dragonlings until their processing completes.
        /// </summary>
        private Strategy.Classes.GameObjectsPack _lostDragonlingsObjectsPack;
    }
}
