/*
 * Runs slime behaviour on levels that have the slime feature. In pre-update, each slime
 * orthogonally next to the track is damaged once, and if the track touches no slime a growth flag
 * is set instead. When the supervisor reports that movement has stopped, a set flag makes one
 * random slime spread onto an adjacent gem. That gem is replaced by a new slime, which plays its
 * reproduction animation. IsActive is held true while slimes are being removed or a new slime is
 * animating.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.DataProvider;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers
{
    internal class WorkerSlimes : BaseWorker
    {
        /// <summary>
        /// Set when a track damages no slime; UpdateManageSlimes uses it once and clears it.
        /// </summary>
        private bool _flagIncreaseSlimes;
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;
        private readonly DataProvider.DataProvider _dataProvider;
        private GameObjectsPack _slimeObjectsPack;

        public WorkerSlimes(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _objectsStorage = cellSuperVisor.ObjectStorage;
            _dataProvider = cellSuperVisor.DataProvider;
            cellSuperVisor.Changed += OnStopObjectsMovement;
            // The pack completes when its objects report destruction, and SlimeObjectsRemoved then
            // clears IsActive.
            _slimeObjectsPack = new GameObjectsPack("Game Object Destroyed Event");
            _slimeObjectsPack.Completed += SlimeObjectsRemoved;
        }

        protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
        {}

        protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
        {
            if (!CheckValidationForPreUpdate())
                return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override bool CheckValidationForPreUpdate()
        {
            // Both checks gate on the same feature flag, so on levels without slimes the worker
            // does nothing.
            return CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithSlime);
        }

        protected override bool CheckValidationForUpdate()
        {
            return CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithSlime);
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();
            // Slime cells next to the tracked points; an empty result means the slimes grow this
            // turn.
            var trackedСellNeighbours = _GamePlayHelper.GetCellsNeighboursByTrackedObjects(trackedPoints, ObjectTypeEnum.Slime);
            if (trackedСellNeighbours.Count == 0)
            {
                _flagIncreaseSlimes = true;
            }
            else
            {
                foreach (var cell in trackedСellNeighbours)
                    Process(cell.GamePlayObject);
            }
        }

        public void Process(BaseGameObject slime)
        {
            var point = slime.Coordinates;
            // SpecialPoints stops one slime from being damaged twice when it borders several
            // tracked points.
            if (SpecialPoints.Contains(point))
                return;

            IsActive = true;
            // Damaging any slime cancels growth for this turn.
            _flagIncreaseSlimes = false;
            _slimeObjectsPack.AddObject(slime);
            CellSuperVisor.Container[point.X, point.Y].DamageGamePlayObject();
            SpecialPoints.Add(slime.Coordinates);
        }

        private void SlimeObjectsRemoved(object sender, System.EventArgs e)
        {
            IsActive = false;
        }

        private void UpdateManageSlimes()
        {
            if (_flagIncreaseSlimes)
            {
                // The flag is cleared before the search, so at most one slime is added per
                // movement stop, even when none can grow.
                _flagIncreaseSlimes = false;
                var rndObject = GetValidObjectForTransform();
                if (rndObject != null)
                {
                    IsActive = true;
                    var point = rndObject.Coordinates;
                    var cell = CellSuperVisor.Container[point.X, point.Y];
                    // The chosen gem is destroyed and a slime is created at its point.
                    cell.DestroyGamePlayObject();
                    BaseGameObject slimeRef;
                    _objectsStorage.AddGameObject(ObjectTypeEnum.Slime, point, out slimeRef, true);
                    var slime = slimeRef as Slime;
                    slime.Changed += SlimeReproductionCompleted;
                    slime.StartReproductionAnimation();
                } 
            }
        }

        private void SlimeReproductionCompleted(object sender, EventArgsSimple e)
        {
            if (e.Info == "Slime reproduction animation completed")
            {
                var slime = sender as Slime;
                slime.Changed -= SlimeReproductionCompleted;
                // IsActive is released only on the animation message, so the worker stays busy
                // while the new slime appears.
                IsActive = false;
            }
        }

        private BaseGameObject GetValidObjectForTransform()
        {
            var listOfPositions = _GamePlayHelper.GetListOfPositionsByType(ObjectTypeEnum.Slime);
            if (listOfPositions.Count == 0)
                return null;

            // Tries random slimes without repeats: a failed position is removed and another is
            // picked, so each slime is tried at most once. Returns null if no slime has a gem
            // beside it.
            var objPoint = _dataProvider.RandomProvider.GetRandomInArray(listOfPositions.ToArray());

            while (listOfPositions.Count > 0)
            {
                BaseGameObject obj;
                if (IsValidSlimePosition(objPoint, out obj))
                    return obj;

                listOfPositions.Remove(objPoint);
                if (listOfPositions.Count == 0)
                    return null;
                objPoint = _dataProvider.RandomProvider.GetRandomInArray(listOfPositions.ToArray());
            }
            return null;
        }

        private bool IsValidSlimePosition(Point position, out BaseGameObject baseObject)
        {
            baseObject = null;
            // Only the up, down, right and left neighbours count, and any outside the grid are
            // dropped.
            var pointsNearby = new[]
                {
                    new Point(position.X, position.Y + 1),
                    new Point(position.X, position.Y - 1),
                    new Point(position.X + 1, position.Y),
                    new Point(position.X - 1, position.Y)
                };
            var listOfPoints = new List<Point>();
            foreach (var point in pointsNearby)
                if(Helper.CheckPointInsideGrid(point, _GridDimension.DimX, _GridDimension.DimY))
                    listOfPoints.Add(point);

            // The neighbours are shuffled, so the first gem found is a random one among the valid
            // neighbours.
            var randomPointsArray = ShuffleArrayOfPositions(listOfPoints);

            for (int i = 0; i < randomPointsArray.Length; i++)
            {
                baseObject = _GamePlayHelper.GetGameObjectByPoint(randomPointsArray[i]);
                if (baseObject != null && baseObject.ObjectGroup == ObjectGroupEnum.Gem)
                {
                    return true;
                }
            }
            return false;
        }

        private Point[] ShuffleArrayOfPositions(List<Point> listOfPositions)
        {
            return _dataProvider.RandomProvider.GetRandomExclusiveSequenceByArray(listOfPositions.ConvertListToArray());
        }

        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if (!CheckValidationForUpdate()) return;

            // Growth waits for this message so the new slime appears only after objects stop
            // moving.
            if (e.Info == "Movement stop but workers probably still work")
            {
                UpdateManageSlimes();
            }
        }
    }
}
