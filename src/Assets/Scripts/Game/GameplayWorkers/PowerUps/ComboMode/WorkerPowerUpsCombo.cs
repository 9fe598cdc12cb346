/*
 * Groups the six power-up combo workers under one compositor. The compositor is valid whenever the
 * level uses rockets, prisms or bombs; each combo is then handled by its own child worker.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode
{
    internal class WorkerPowerUpsCombo : BaseWorkerCompositor
    {
        /// <summary>
        /// Registers one child worker per combo type. Each child decides for itself, from the
        /// supervisor's play mode, whether it runs.
        /// </summary>
        public WorkerPowerUpsCombo(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _WorkerLocalRepository.Add(new WorkerPowerUpsComboDoubleBomb(cellSuperVisor));
            _WorkerLocalRepository.Add(new WorkerPowerUpsComboDoublePrism(cellSuperVisor));
            _WorkerLocalRepository.Add(new WorkerPowerUpsComboArrowBomb(cellSuperVisor));
            _WorkerLocalRepository.Add(new WorkerPowerUpComboBombPrism(cellSuperVisor));
            _WorkerLocalRepository.Add(new WorkerPowerUpsComboArrowPrism(cellSuperVisor));
            _WorkerLocalRepository.Add(new WorkerPowerUpsComboDoubleArrow(cellSuperVisor));
        }

        /// <summary>
        /// Left empty because the work is done by the registered child workers.
        /// </summary>
        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {

        }

        protected override bool CheckValidationForPreUpdate()
        {
            // Any one of the three power-up features is enough to enable the group.
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpRocket)
                || CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpPrism)
                || CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpBomb))
            {
                return true;
            }
            return false;
        }
    }
}
