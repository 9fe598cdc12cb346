/*
 * Base for the power-up commands. It keeps the supervisor, looks up the score worker once in the
 * constructor, and offers DestroyObject, which hands the object in a cell to the worker for its
 * kind or else damages the cell directly. Subclasses set StartPoint, implement Execute, and report
 * progress through two events: StartExplosionEvent via OnStartExplosionEvent and EndCommandEvent
 * via OnChanged.
 */
using System;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Game.GameplayWorkers.PowerUps;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.Commands.Infrastructure
{
    abstract class BaseFlashCommand : IFlashCommand
    {
        public event EventHandler<EventArgsGeneric<object>> EndCommandEvent;
        public event EventHandler StartExplosionEvent;


        protected readonly ICellSuperVisor _CellSuperVisor;
        /// <summary>
        /// Resolved from the supervisor at construction; the explicit cast throws if the returned
        /// worker is not a BaseWorker, and a null result stays null.
        /// </summary>
        protected readonly BaseWorker _WorkerScore;

        /// <summary>
        /// Set by each subclass constructor and sent as the payload of the end event.
        /// </summary>
        public Point StartPoint { get; set; }

        protected BaseFlashCommand(ICellSuperVisor cellSuperVisor)
        {
            _CellSuperVisor = cellSuperVisor;
            _WorkerScore = (BaseWorker)cellSuperVisor.GetWorkerByType(typeof(WorkerScoresFinal));
        }

        public abstract void Execute();

        /// <summary>
        /// Checks run top to bottom and the first match wins, so group tests come before type
        /// tests: an object in the PowerUps group goes to WorkerPowerUps with 0f even if a later
        /// type test would also match. A point outside the grid is logged and skipped, and an empty
        /// cell does nothing. Dragons, leaping dragons, prison doors and captured dragonlings are
        /// passed the value 1. Any kind not listed falls through to a plain damage of the cell.
        /// </summary>
        protected void DestroyObject(Point cellPoint)
        {
            if (Helper.CheckPointInsideGrid(cellPoint, _CellSuperVisor.GridDimension.DimX,
                                             _CellSuperVisor.GridDimension.DimY) == false)
            {
                DebugLogger.Log("BaseFlashCommand: try to destroy object out of grid");
                return;
            }
            BaseGameObject objectInCell = _CellSuperVisor.Container[cellPoint.X, cellPoint.Y].GamePlayObject;
            if (objectInCell == null)
            {
                return;
            }

            if (objectInCell.ObjectGroup == ObjectGroupEnum.PowerUps)
            {
                var workerPowerUps = _CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;
                workerPowerUps.Process(objectInCell, 0f);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.ObstacleDigging)
            {
                var workerDiggings = _CellSuperVisor.GetWorkerByType<WorkerDiggings>() as WorkerDiggings;
                workerDiggings.Process(objectInCell);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.Slime)
            {
                var workerSlimes = _CellSuperVisor.GetWorkerByType<WorkerSlimes>() as WorkerSlimes;
                workerSlimes.Process(objectInCell);
            }
            else if (objectInCell.ObjectGroup == ObjectGroupEnum.Dragon)
            {
                var workerDragons = _CellSuperVisor.GetWorkerByType<WorkerDragons>() as WorkerDragons;
                workerDragons.Process(objectInCell, 1);
            }
            else if (objectInCell.ObjectGroup == ObjectGroupEnum.LeapingDragon)
            {
                var workerLeapingDragon = _CellSuperVisor.GetWorkerByType<WorkerLeapingDragon>() as WorkerLeapingDragon;
                workerLeapingDragon.Process(objectInCell, 1);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.Dragonling)
            {
                var workerDragonlings = _CellSuperVisor.GetWorkerByType<WorkerDragonlings>() as WorkerDragonlings;
                workerDragonlings.Process(objectInCell);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.PrisonDoor)
            {
                var workerPrison = _CellSuperVisor.GetWorkerByType<WorkerPrison>() as WorkerPrison;
                workerPrison.Process(objectInCell, 1);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.CapturedDragonling)
            {
                var workerCapturedDragonlings =
                    _CellSuperVisor.GetWorkerByType<WorkerCapturedDragonlings>() as WorkerCapturedDragonlings;
                workerCapturedDragonlings.Process(objectInCell, 1);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.Fire)
            {
                var workerRoaster = _CellSuperVisor.GetWorkerByType<WorkerRoaster>() as WorkerRoaster;
                workerRoaster.Process(objectInCell);
            }
            else if (objectInCell.ObjectType == ObjectTypeEnum.MovingObstacle)
            {
                var workerMovingObstacle = _CellSuperVisor.GetWorkerByType<WorkerMovingObstacle>() as WorkerMovingObstacle;
                workerMovingObstacle.Process(objectInCell);
            }
            else
            {
                //check on regular gameObjects, damage them 
                _CellSuperVisor.Container[cellPoint.X, cellPoint.Y].DamageGamePlayObject();
            }
        }

        /// <summary>
        /// Raised by subclasses once their blast begins; CommandsParallelPack counts these to know
        /// when every command in it has started.
        /// </summary>
        protected virtual void OnStartExplosionEvent()
        {
            if (StartExplosionEvent != null)
            {
                StartExplosionEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The only way subclasses raise EndCommandEvent; the info text and object travel in
        /// EventArgsGeneric, and no args are built when there are no listeners.
        /// </summary>
        protected void OnChanged(string eventInfo, object someObject)
        {
            if (EndCommandEvent != null)
            {
                var args = new EventArgsGeneric<object>
                {
                    Info = eventInfo,
                    SomeObject = someObject
                };
                EndCommandEvent(this, args);
            }
        }

    }
}
