using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    /// <summary>
    /// WorkerPowerUpsComboDoublePrism processes tab actions of double prisms
    /// </summary>
    internal class WorkerPowerUpsComboDoublePrism : BaseWorker
    {
        /// <summary>
        /// For prisms we need to call PowerUps worker
        /// </summary>
        private WorkerPowerUps _powerUpsWorker;

        /// <summary>
        /// Unlike the double-bomb worker, nothing is subscribed here. This worker starts only from
        /// the pre-update cycle.
        /// </summary>
        public WorkerPowerUpsComboDoublePrism(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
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
            if (!CheckValidationForPreUpdate())
            {
                return;
            }
            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        /// <summary>
        /// This worker activates when in CSV combo mode is true
        /// Here we make additional check for only current game play mode activation
        /// </summary>
        protected override bool CheckValidationForPreUpdate()
        {
            // There is no IsInWork branch. Once IsComboMode is set, this returns false, so
            // PreUpdateManageWorker runs once per combo.
            if (!CellSuperVisor.IsComboMode
                    && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboDoublePrisms)
            {
                return true;
            }
            //NOTE: worker can skip other Tab stages and start with combo it is like using direct custom update request
            return false;
        }

        /// <summary>
        /// This worker activates when in CSV combo mode is true
        /// Here we make additional check for only current game play mode activation
        /// </summary>
        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            //this zero state clears and self activates worker
            SetDefaultState();
            IsInWork = true;
            //change active mode to combo prevents other workers activation, we would not have interruptions from their side
            CellSuperVisor.IsComboMode = true;

            if (_powerUpsWorker == null)
            {
                _powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;
            }
            ConfigureAndRunCommands(trackedPoints);
        }

        /// <summary>
        /// Prism combo means that two selected prism explode another color on gameboard
        /// If there is no such gems so they just explode by themselves
        /// We subscribe for work end action
        /// </summary>
        private void ConfigureAndRunCommands(List<Point> trackedPoints)
        {
            // The handler is subscribed before any command runs, so the completion raised by the
            // power-ups worker is caught.
            _powerUpsWorker.Changed += PowerUpsWorkerChangedCallback;
            // At least two tracked points are required, because indices 0 and 1 are read.
            List<ColorEnum> gemsNear = _GamePlayHelper.GetGemsColorsNear(trackedPoints);

            if (gemsNear.Count == 0)
            {
                // With no nearby gem colours, both prisms are damaged directly in their cells.
                CellSuperVisor.Container[trackedPoints[0].X, trackedPoints[0].Y].DamageGamePlayObject();
                CellSuperVisor.Container[trackedPoints[1].X, trackedPoints[1].Y].DamageGamePlayObject();
                _powerUpsWorker.Changed -= PowerUpsWorkerChangedCallback;
                NotifyWorkerScoreFinal();
                return;
            }

            // The same flag goes to both prisms, so each one clears neighbouring obstacles.
            bool destroyNeighborObstacles = true;
            //second released prism should explode faster so we begin with it
            //NOTE: we better start with second released prism because its first movement could cause
            //first prism explode with another color and this explosion goes rather slower
            _powerUpsWorker.ProcessPrismMultipleColor(trackedPoints[1], gemsNear, destroyNeighborObstacles);
            _powerUpsWorker.ProcessPrismMultipleColor(trackedPoints[0], gemsNear, destroyNeighborObstacles);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpPrism);
        }

        /// <summary>
        /// Here we wait until all work is done and close tab
        /// </summary>
        private void PowerUpsWorkerChangedCallback(object sender, EventArgsGeneric<object> e)
        {
            if (e.Info == "Worker actions completed")
            {
                NotifyWorkerScoreFinal();
                // Unsubscribing stops a later combo from receiving this worker's handler again.
                _powerUpsWorker.Changed -= PowerUpsWorkerChangedCallback;
                OnChanged("Worker actions completed", null);
            }
        }

        /// <summary>
        /// We notify DORRAVEL that all tab work is done and it can do some of its work if needed
        /// </summary>
        private void NotifyWorkerScoreFinal()
        {
            // State is reset before the event, so listeners find combo mode already off.
            IsActive = false;
            IsInWork = false;
            CellSuperVisor.IsComboMode = false;
            DebugLogger.Log("Arrow Bomb combo: Require CustomUpdate");
            
            OnChanged("Open CustomUpdate after Double Bash", null);
        }
    }
}
