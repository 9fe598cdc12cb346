/*
 * Runs the leaping dragon obstacles when that game feature is on. On each pre-update, every dragon
 * among the tracked objects loses gems equal to the number of tracked gems and power-ups. Its
 * relocation countdown moves on each time the object tracker starts work. Leaping is deferred in
 * two steps: the pre-update arms _needManageDragons, movement stop turns it into
 * _needUpdateStates, and UpdateChangedCallBack runs the leap once no worker is active. Dragons
 * whose countdown is zero swap cells with a randomly chosen gem or power-up; each gem moved this
 * way is replaced by the dragon's obstacle, and IsInWork/IsActive stay set until the swaps and
 * conversions finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers
{
    class WorkerLeapingDragon : BaseWorker
    {
        /// <summary>
        /// Maps each swap target to the dragon that chose it. UpdateDragonsStates fills it, and
        /// CreateDragonObject reads it to pick the obstacle type for a moved gem. It is cleared on
        /// every state update, so it only covers the latest set of leaps.
        /// </summary>
        private readonly Dictionary<BaseGameObject, LeapingDragon> _switchedObjects = new Dictionary<BaseGameObject, LeapingDragon>();
        private Strategy.Classes.GameObjectsPack _dragonsObjectsPack;
        private Strategy.Classes.GameObjectsPack _movingObjectsPack;
        /// <summary>
        /// Set by OnStopObjectsMovement and consumed once by UpdateChangedCallBack after all
        /// workers are idle.
        /// </summary>
        private bool _needUpdateStates;
        /// <summary>
        /// Armed on each pre-update, so a movement stop only schedules a leap when a pre-update
        /// came first; it is cleared as soon as that happens.
        /// </summary>
        private bool _needManageDragons;
        /// <summary>
        /// Gem-to-obstacle conversions still pending. It rises in StartCreateDragonObject and falls
        /// in CreateDragonObject, and while it is above zero the worker stays busy after the swap
        /// pack completes.
        /// </summary>
        private int _dragonObjectsToCreate;
        private DataProvider.DataProvider _dataProvider;

        public WorkerLeapingDragon(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            // Movement-stop events drive the deferred leap check, and tracker events drive the
            // relocation countdown.
            CellSuperVisor.Changed += OnStopObjectsMovement;
            _dataProvider = CellSuperVisor.DataProvider;
            ObjectTracker.Instance.Changed += ObjectTracker_Changed;

            _movingObjectsPack = new Strategy.Classes.GameObjectsPack("Move To Position End");
            // Completes when every object in the swap has finished moving. It ends this worker's
            // busy state unless a gem still waits to become an obstacle.
            _movingObjectsPack.Completed += SwitchPlaceCompleted;

            #region [Standard]
            // Holds dragons damaged in a pass; when the pack completes, IsActive is cleared.
            _dragonsObjectsPack = new Strategy.Classes.GameObjectsPack("Game Object Damage processing completed");
            _dragonsObjectsPack.Completed += DragonsObjectsDamageCompleted;
            #endregion

            _needUpdateStates = false;
            _needManageDragons = false;
        }

        protected override bool CheckValidationForPreUpdate()
        {
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithLeapingDragon))
            {
                return true;
            }
            return false;
        }

        #region [Standard]
        /// <summary>
        /// Throws if gameObject is not a LeapingDragon. Dragons that are not Normal are skipped and
        /// take no damage.
        /// </summary>
        public void Process(BaseGameObject gameObject, int damage)
        {
            var leapingDragon = gameObject as LeapingDragon;
            if (leapingDragon.State != GameObjectState.Normal)
            {
                return;
            }
            IsActive = true;

            // Clamped at zero: with GemsLeft 5, damage 3 leaves 2 and damage 7 leaves 0.
            leapingDragon.GemsLeft = Math.Max(0, leapingDragon.GemsLeft - damage);
            _dragonsObjectsPack.AddObject(leapingDragon);
            Cell cell = CellSuperVisor.Container[leapingDragon.Coordinates.X, leapingDragon.Coordinates.Y];
            cell.DamageGamePlayObject();

            // Records the dragon's cell as affected in this pass.
            SpecialPoints.Add(leapingDragon.Coordinates);
        }
        #endregion

        #region [Standard]
        private void UpdateDragonsStates()
        {
            // Busy flags are cleared first, so when no dragon can leap the worker goes idle.
            IsInWork = false;
            IsActive = false;

            List<BaseGameObject> allDragons = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.LeapingDragon);
            var switchData = new List<DragonSwitchData>();
            _switchedObjects.Clear();

            foreach (BaseGameObject baseGameObject in allDragons)
            {
                var leapingDragon = baseGameObject as LeapingDragon;
                // Only a countdown of exactly zero triggers a leap.
                if (leapingDragon.CurrentTurnsBeforeRelocation == 0)
                {
                    // switchData is passed so that two dragons never pick the same target. This
                    // also keeps _switchedObjects.Add below from meeting a duplicate key.
                    BaseGameObject targetObject = GetGameObjectForSwithPlace(leapingDragon.Coordinates, switchData, leapingDragon.SwithPlaceType);

                    // With no candidate, the dragon stays put this turn.
                    if (targetObject != null)
                    {
                        switchData.Add(new DragonSwitchData(leapingDragon, targetObject));
                        _switchedObjects.Add(targetObject, leapingDragon);
                    }
                }
            }

            if (switchData.Count > 0)
            {
                IsInWork = true;
                IsActive = true;
                // The swap runs after a 0.4 second delay, and the flags stay set until the moves
                // complete.
                CellSuperVisor.StartCoroutine(StartSwithPlaces(switchData));
            }
        }
        #endregion

        #region [Standard]
        private BaseGameObject GetGameObjectForSwithPlace(Point position, List<DragonSwitchData> switchData, SwitchPlaceType switchPlaceType)
        {
            var pointsToCheck = new List<Point>();

            // For a dragon at (3,4), the NearCell candidates are (2,4), (3,5), (4,4) and (3,3);
            // any other type considers every visible gem in storage.
            if (switchPlaceType == SwitchPlaceType.NearCell)
            {
                pointsToCheck.Add(new Point(position.X - 1, position.Y));
                pointsToCheck.Add(new Point(position.X, position.Y + 1));
                pointsToCheck.Add(new Point(position.X + 1, position.Y));
                pointsToCheck.Add(new Point(position.X, position.Y - 1));
            }
            else
            {
                List<BaseGameObject> gameObjectsForSwitch = Helper.FindAll(CellSuperVisor.ObjectStorage.ObjectsStorageList, e => e.ObjectGroup == ObjectGroupEnum.Gem && e.Visible);
                foreach (BaseGameObject baseGameObject in gameObjectsForSwitch) pointsToCheck.Add(baseGameObject.Coordinates);
            }

            var gameObjectsToSwitch = new List<BaseGameObject>();
            foreach (Point point in pointsToCheck)
            {
                // Neighbours outside the grid, as for a dragon on an edge, are dropped.
                if (Helper.CheckPointInsideGrid(point, _GridDimension.DimX, _GridDimension.DimY))
                {
                    BaseGameObject baseObject = _GamePlayHelper.GetGameObjectByPoint(point);
                    // checks that other dragon was not selected previously as potential switching target object
                    if (switchData.Find(e => e.TargetObject == baseObject) != null)
                        continue;

                    if (baseObject != null)
                    {
                        // Only gems and power-ups qualify; empty points and other object groups
                        // are skipped.
                        if (baseObject.ObjectGroup == ObjectGroupEnum.Gem || baseObject.ObjectGroup == ObjectGroupEnum.PowerUps)
                            gameObjectsToSwitch.Add(baseObject);
                    }
                }
            }

            if (gameObjectsToSwitch.Count == 0) return null;
            // The random pick comes from the data provider's random source.
            return _dataProvider.RandomProvider.GetRandomInArray(gameObjectsToSwitch.ToArray());
        }
        #endregion

        #region [Standard]
        private void SwitchPlaces(List<DragonSwitchData> switchData)
        {
            foreach (DragonSwitchData dragonSwitchData in switchData)
            {
                BaseGameObject dragonObject = dragonSwitchData.Dragon;
                BaseGameObject targetObject = dragonSwitchData.TargetObject;
                Cell mainCell = CellSuperVisor.Container[dragonObject.CoordinateX, dragonObject.CoordinateY];
                Cell targetCell = CellSuperVisor.Container[targetObject.CoordinateX, targetObject.CoordinateY];

                // The move animation starts only if the dragon's cell object carries a
                // LeapingDragon component.
                var leapingDragon = mainCell.GamePlayObject.GetComponent<LeapingDragon>();
                if (leapingDragon != null)
                {
                    leapingDragon.StartMoveAnimation();
                }

                // Handlers are attached before the move starts so that both move-end events are
                // seen. Both objects join the pack, so SwitchPlaceCompleted fires only after both
                // have arrived.
                targetObject.Changed += GameObjectMoveCompleted;
                dragonObject.Changed += GameObjectMoveCompleted;
                _movingObjectsPack.AddObject(targetObject);
                _movingObjectsPack.AddObject(dragonObject);

                // Slow swap speed; GameObjectMoveCompleted restores 0.4 afterwards.
                float speed = 0.05f;

                // Each cell is emptied and given the other object; Centralize then carries that
                // object into its new cell.
                mainCell.RemoveGamePlayObject();
                mainCell.SetGamePlayObject(targetObject);
                targetObject.Speed = speed;
                mainCell.Centralize();

                targetCell.RemoveGamePlayObject();
                targetCell.SetGamePlayObject(dragonObject);
                dragonObject.Speed = speed;
                targetCell.Centralize();
            }
        }
        #endregion

        #region [Standard]
        private void SwitchPlaceCompleted(object sender, EventArgs e)
        {
            // Each gem's move-end handler ran before this and started its obstacle; the last
            // obstacle made ends the busy state instead.
            if (_dragonObjectsToCreate > 0) return;
            IsInWork = false;
            IsActive = false;
        }
        #endregion

        #region [Standard]
        private void DragonsObjectsDamageCompleted(object sender, EventArgs e)
        {
            // All damaged dragons have finished processing.
            IsActive = false;
        }
        #endregion

        #region [Standard]
        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            // The leap is not run here but handed to UpdateChangedCallBack, which waits for every
            // worker to be idle.
            if (e.Info == "Movement stop but workers probably still work" && CheckValidationForUpdate() && _needManageDragons)
            {
                _needUpdateStates = true;
                _needManageDragons = false;
                IsInWork = true;
                IsActive = true;
            }
        }
        #endregion

        #region [Standard]
        private void GameObjectMoveCompleted(object sender, EventArgsSimple e)
        {
            if (e.Info == "Move To Position End")
            {
                var movedObject = sender as BaseGameObject;
                // The handler is removed after one move end; SwitchPlaces adds it again for each
                // new swap.
                movedObject.Changed -= GameObjectMoveCompleted;
                movedObject.Speed = 4.0f / 10;

                // Power-ups keep their new cell, and only gems become obstacles.
                if (movedObject.ObjectGroup == ObjectGroupEnum.Gem)
                {
                    CellSuperVisor.StartCoroutine(StartCreateDragonObject(movedObject));
                }
            }
        }
        #endregion

        private void CreateDragonObject(BaseGameObject gameObject)
        {
            Cell cell = CellSuperVisor.Container[gameObject.CoordinateX, gameObject.CoordinateY];
            // Destroys the moved gem in the cell at its coordinates before placing the obstacle
            // there.
            cell.DestroyGamePlayObject();
            // The gem must be a target recorded in UpdateDragonsStates; a missing key throws
            // KeyNotFoundException.
            LeapingDragon dragon = _switchedObjects[gameObject];

            BaseGameObject createdObstacle;
            CellSuperVisor.ObjectStorage.AddGameObject(new ResourceIdentifier(dragon.CreateObstacleType), gameObject.Coordinates, out createdObstacle, true);

            // Only the last pending conversion ends the busy state.
            _dragonObjectsToCreate--;
            if (_dragonObjectsToCreate > 0) return;
            IsInWork = false;
            IsActive = false;
        }

        #region [Standard]
        private IEnumerator StartCreateDragonObject(BaseGameObject gameObject)
        {
            // StartCoroutine runs up to the first yield at once, so the count rises before the
            // moving pack checks it in SwitchPlaceCompleted.
            _dragonObjectsToCreate++;
            IsInWork = true;
            IsActive = true;
            yield return new WaitForSeconds(0.5f);

            CreateDragonObject(gameObject);
        }
        #endregion

        #region [Standard]
        private void ObjectTracker_Changed(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Track Start Work Event" && CheckValidationForUpdate())
            {
                DecreaseTurnsBeforeRelocation();
            }
        }

        private void DecreaseTurnsBeforeRelocation()
        {
            List<BaseGameObject> allDragons = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.LeapingDragon);
            foreach (BaseGameObject baseGameObject in allDragons)
            {
                var leapingDragon = baseGameObject as LeapingDragon;
                // With TurnsForRelocation 3, the countdown goes 0 → 2 → 1 → 0 → 2, reaching zero
                // every third tracker start.
                if (leapingDragon.CurrentTurnsBeforeRelocation <= 0)
                {
                    leapingDragon.CurrentTurnsBeforeRelocation = leapingDragon.TurnsForRelocation - 1;
                }
                else
                {
                    leapingDragon.CurrentTurnsBeforeRelocation--;
                }
            }
        }
        #endregion

        #region [Standard]
        private IEnumerator StartSwithPlaces(List<DragonSwitchData> switchData)
        {
            // A 0.4 second pause before the swap begins.
            yield return new WaitForSeconds(0.4f);
            SwitchPlaces(switchData);
        }
        #endregion

        #region [Standard]
        protected override void UpdateChangedCallBack(object sender, EventArgs e)
        {
            // Runs only while no worker is active and a leap was scheduled; the flag is reset so
            // it runs once.
            if (!IsWorkersActive() && _needUpdateStates)
            {
                UpdateDragonsStates();
                _needUpdateStates = false;
            }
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
            // Arms the leap check for the next movement stop.
            _needManageDragons = true;

            List<BaseGameObject> dragons = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.LeapingDragon);
            List<BaseGameObject> resources = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps);

            // Every tracked dragon gets the full count: with 4 tracked gems and power-ups, each
            // Normal dragon loses 4.
            foreach (BaseGameObject dragon in dragons) Process(dragon, resources.Count);
        }
        #endregion
    }
}
