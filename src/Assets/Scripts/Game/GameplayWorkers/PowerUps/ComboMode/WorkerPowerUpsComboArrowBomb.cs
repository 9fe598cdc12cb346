/*
 * Runs the arrow-and-bomb combo in a single pass. When the play mode is this combo and no combo is
 * active, it sets the combo flag, collects the cells around the tracked arrow, and asks
 * WorkerPowerUps to fire an arrow carrying both the arrow's and the bomb's colors at each cell.
 * When WorkerPowerUps reports completion, the flags are reset and the end notifications are
 * raised.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    internal class WorkerPowerUpsComboArrowBomb : BaseWorker
    {
        #region Dependencies

        private WorkerPowerUps _powerUpsWorker;

        #endregion

        public WorkerPowerUpsComboArrowBomb(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        { }

        protected override void UpdateChangedCallBack(object sender, EventArgs e) { }

        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            // No IsInWork guard is needed here: PreUpdateManageWorker sets IsComboMode, which
            // makes validation fail until NotifyWorkerScoreFinal clears it.
            if (!CheckValidationForPreUpdate()) return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override bool CheckValidationForPreUpdate()
        {
            if (!CellSuperVisor.IsComboMode && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUpsComboArrowBomb)
                return true;
            return false;
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();
            IsInWork = true;
            CellSuperVisor.IsComboMode = true;

            if (_powerUpsWorker == null)
                _powerUpsWorker = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;

            var arrow = trackedObjects.Find(o => o.ObjectType == ObjectTypeEnum.PowerUpArrow);
            var bomb = trackedObjects.Find(o => o.ObjectType == ObjectTypeEnum.PowerUpBomb);

            ConfigureAndRunCommands(arrow, bomb);
        }

        private void ConfigureAndRunCommands(BaseGameObject arrow, BaseGameObject bomb)
        {
            var arrowPoint = arrow.Coordinates;

            // Subscribed before any processing starts, so the completion message is not missed.
            _powerUpsWorker.Changed += PowerUpsWorkerChangedCallback;

            var squareNeighbours = _GamePlayHelper.GetSquareNeighboursAroundPoint(arrowPoint);
            var pointList = new List<Point>();
            foreach (var item in squareNeighbours)
            {
                // Cells holding a bomb or an arrow are skipped, which leaves out the combo pieces
                // themselves. The arrow's own point is added back afterwards.
                if (item.ObjectType != ObjectTypeEnum.PowerUpBomb && item.ObjectType != ObjectTypeEnum.PowerUpArrow)
                {
                    pointList.Add(item.Coordinates); 
                }
            }
            pointList.Add(arrowPoint);
            var points = pointList.ToArray();

            // Every processed point carries both colors, the arrow's first and then the bomb's.
            var colors = new List<ColorEnum>();
            colors.Add(arrow.Color);
            colors.Add(bomb.Color);

            foreach (var point in points)
            {
                // Points outside the grid are dropped before processing.
                if (_GamePlayHelper.CheckPointInsideGrid(point))
                {
                    _powerUpsWorker.ProcessWithMultipleColor(point, ObjectTypeEnum.PowerUpArrow, colors);
                }
            }
            
            UnitySingleton<AudioManager>.Instance.PlaySoundAction(ObjectTypeEnum.PowerUpArrow);
        }

        private void PowerUpsWorkerChangedCallback(object sender, EventArgsGeneric<object> e)
        {
            if (e.Info == "Worker actions completed")
            {
                // Flags are reset and the CustomUpdate message is sent before the handler
                // unsubscribes and raises the final completion message.
                NotifyWorkerScoreFinal();
                _powerUpsWorker.Changed -= PowerUpsWorkerChangedCallback;
                OnChanged("Worker actions completed", null);
            }
        }

        private void NotifyWorkerScoreFinal()
        {
            IsActive = false;
            IsInWork = false;
            CellSuperVisor.IsComboMode = false;
            DebugLogger.Log("Arrow Bomb combo: Require CustomUpdate");
            OnChanged("Open CustomUpdate after Sword Throw", null);
        }
    }
}
