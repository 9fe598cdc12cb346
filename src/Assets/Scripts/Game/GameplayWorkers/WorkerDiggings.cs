/*
 * Drives the scrolling of digging levels. During pre-update it damages digging obstacles next to
 * tracked points. After certain stop events it arms a check that waits until other workers and
 * objects are idle, then decides whether the rows above are clear and how many rows to lift the
 * whole board. The lift runs as supervisor coroutines: each stored object gets a one-point track
 * raised by that row count, and visibility is recomputed from world height on every update
 * callback while objects move. When motion ends, objects past the top row are destroyed, cell
 * updates and input resume, and saved power-ups that ended hidden are rebuilt from random gems.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.Game.Scenes.GameScene.Separated;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;
using Helper = Assets.Scripts.Shared.Helper;

namespace Assets.Scripts.Game.GameplayWorkers
{
    /// <summary>
    /// The class checks every moment do we stoped in the process digging by objects, which we can dig
    /// </summary>
	internal class WorkerDiggings : BaseWorker
    {
        /// <summary>
        /// Object storage taken from the supervisor; scrolling, visibility, removal and power-up
        /// recreation all walk its ObjectsStorageList directly.
        /// </summary>
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;
        /// <summary>
        /// Collects obstacles damaged by Process; its Completed event clears IsActive once every
        /// collected object has finished.
        /// </summary>
        private readonly GameObjectsPack _diggingObjectsPack;
        /// <summary>
        /// Armed by OnStopObjectsMovement; while set, UpdateChangedCallBack waits for other workers
        /// and objects to go idle before deciding whether to scroll.
        /// </summary>
        private bool _checkScroll;
        /// <summary>
        /// True only between the start of DiggingsMoveFromBottom and OutOfDiggingMove, so
        /// per-object visibility is recomputed only while the board is sliding.
        /// </summary>
        private bool _updateItemsVisibility;
        private LevelData _levelData;
        /// <summary>
        /// Power-ups captured just before a scroll; the scroll-completed event rebuilds the hidden
        /// ones, then clears this list.
        /// </summary>
        private List<BaseGameObject> _powerUpsBeforeDigging = new List<BaseGameObject>();

        /// <summary>
        /// Set by a boost event so that the next "movement stop" event arms the scroll check; it is
        /// reset as soon as that event is consumed.
        /// </summary>
        private bool _boostApplyed;
        private CellBackgroundGridManager _cellBackgroundGridManager;

        public WorkerDiggings(ICellSuperVisor cellSuperVisor, LevelData levelData) 
            : base(cellSuperVisor)
        {
            _objectsStorage = cellSuperVisor.ObjectStorage;
            // Every supervisor change event goes through OnStopObjectsMovement, which filters by
            // the Info string, including the scroll-completed event this class raises itself.
            CellSuperVisor.Changed += OnStopObjectsMovement;
            _levelData = levelData;
            _diggingObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
            _diggingObjectsPack.Completed += DiggingObjectsDamageCompleted;
            // Looked up once from the scene; used for background toggling during the scroll and
            // for the hard visibility refresh.
            _cellBackgroundGridManager = UnityEngine.Object.FindObjectOfType(typeof (CellBackgroundGridManager)) as CellBackgroundGridManager;
        }

        /// <summary>
        /// True if any other worker is in work, ignoring this instance and workers whose exact type
        /// is WorkerMatchChecker; a subclass of it would still count.
        /// </summary>
        protected override bool IsWorkersInWork()
        {
            foreach (var item in CellSuperVisor.GetWorkers())
            {
                if (item.IsInWork && (item != this) && (item.GetType() != typeof(WorkerMatchChecker)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same exclusions as IsWorkersInWork, but tests IsActive, so the scroll waits for both
        /// flags on every other worker.
        /// </summary>
        protected override bool IsWorkersActive()
        {
            foreach (var item in CellSuperVisor.GetWorkers())
            {
                if (item.IsActive && (item != this) && (item.GetType() != typeof(WorkerMatchChecker)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pre-update damage runs only on levels with the obstacle-digging feature.
        /// </summary>
        protected override bool CheckValidationForPreUpdate()
        {
            return CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithObstacleDigging);
        }

        /// <summary>
        /// The scroll check runs if any one of these nine level features is present, so levels
        /// without digging obstacles can still scroll.
        /// </summary>
        protected override bool CheckValidationForUpdate()
        {
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithObstacleDigging))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragonling))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithEgg))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragon))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPrisonDoor))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithCapturedDragonling))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithMotherDragonling))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithLostDragonling))
            {
                return true;
            }
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithMovingObstacle))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two independent duties: the armed scroll decision, and the visibility refresh while a
        /// scroll is moving.
        /// </summary>
        protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
        {
            if (_checkScroll)
            {
                // Returns without disarming, so the check is retried on each callback until
                // everything else is idle.
                if (IsWorkersActive() || IsWorkersInWork() || CellSuperVisor.IsActiveObjects) return;

                _checkScroll = false;
                IsInWork = false;
                // Disarmed before deciding, so one stop event gives at most one scroll attempt;
                // both failure branches reset to the default state.
                if (CheckDigingMovement())
                {
                    // CalcRowsToScroll runs here and again inside ManageDiggingsMovePane; the two
                    // results agree only while the board does not change in between.
                    if (CalcRowsToScroll() > 0)
                    {
                        //save powerups to recreate them after scrolling
                        _powerUpsBeforeDigging = _GamePlayHelper.GetGameObjectsByGroup(ObjectGroupEnum.PowerUps);

                        DebugLogger.Log("DIGGING MODE: Objects are stopped");
                        IsActive = true;
                        CellSuperVisor.UpdateMode = UpdateModeEnum.ObjectStorage;
                        CellSuperVisor.BlockMouse();
                        CellSuperVisor.StartCoroutine(ManageDiggingsMovePane());
                    }
                    else
                    {
                        SetDefaultState();
                    }
                }
                else
                {
                    SetDefaultState();
                }
            }
            if (_updateItemsVisibility)
            {
                // An object is shown only while its world y lies strictly between -3 and DimY*3.
                // For example, with DimY = 9 the visible band is (-3, 27).
                foreach (var o in _objectsStorage.ObjectsStorageList)
                {
                    float posY = o.gameObject.transform.position.y;
                    const float minYPos = -3f;
                    float maxYPos = _GridDimension.DimY*3f;
                    bool isValidPosition = posY > minYPos && posY < maxYPos;
                    if (o.Visible != isValidPosition)
                    {
                        o.Visible = isValidPosition;
                    }
                }
                
                // строгий вариант - вдруг какой-то глюк еще остался. Можно без него обойтись, если все будет ОК
                _cellBackgroundGridManager.HardUpdateVisibility();
            }
        }

        /// <summary>
        /// Does nothing unless the digging feature is on; otherwise forwards the supervisor's
        /// tracked points to PreUpdateManageWorker.
        /// </summary>
        protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
        {
            if (!CheckValidationForPreUpdate()) return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }
        
        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            SetDefaultState();

            // Only cells next to the tracked points whose object is ObstacleDigging are returned,
            // and each is passed to Process.
            var cells = _GamePlayHelper.GetCellsNeighboursByTrackedObjects(trackedPoints, ObjectTypeEnum.ObstacleDigging);
            foreach (var cell in cells)
            {
                Process(cell.GamePlayObject);
            }
        }

        /// <summary>
        /// Only obstacles in the Normal state take damage, so an obstacle already in the pack is not
        /// hit twice until it returns to Normal. IsActive stays true until the pack reports that
        /// every damaged object has finished.
        /// </summary>
        public void Process(BaseGameObject diggingObject)
        {
            var position = diggingObject.Coordinates;

            // Leaving early on a non-Normal state keeps an obstacle that is still playing its
            // damage from being added to the pack again.
            if (diggingObject.State != GameObjectState.Normal) return;
            
            IsActive = true;
            _diggingObjectsPack.AddObject(diggingObject);
            // Damage is applied through the grid cell at the object's coordinates, not on the
            // object itself; the position is then recorded in SpecialPoints.
            CellSuperVisor.Container[position.X, position.Y].DamageGamePlayObject();
            SpecialPoints.Add(position);
        }

        private void DiggingObjectsDamageCompleted(object sender, System.EventArgs e)
        {
            IsActive = false;
        }

        /// <summary>
        /// One handler for all supervisor events; it reacts only to the four Info strings compared
        /// below and ignores the rest.
        /// </summary>
        private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
        {
            if(e.Info == "Game boost applyed")
            {
                _boostApplyed = true;
            }
            // A boost arms the check only through this two-step sequence: the boost event first,
            // then a "movement stop" event.
            if (_boostApplyed && e.Info == "Movement stop but workers probably still work")
            {
                _boostApplyed = false;
                if (CheckValidationForUpdate())
                {
                    _checkScroll = true;
                    IsInWork = true;
                    CellSuperVisor.IsClosedUpdate = false;
                    CellSuperVisor.BlockMouse();
                }
            }
            // Arming sets IsInWork, reopens supervisor updates and blocks the mouse until
            // UpdateChangedCallBack decides, or until the scroll finishes.
            if (e.Info == "Track Stop Work Event" && CheckValidationForUpdate())
            {
                _checkScroll = true;
                IsInWork = true;
                CellSuperVisor.IsClosedUpdate = false;
                CellSuperVisor.BlockMouse();
            }
            // Raised by OutOfDiggingMove; at this point objects pushed past the top have already
            // been destroyed.
            if (e.Info == "Game screen scroll completed event")
            {
                if (_powerUpsBeforeDigging.Count > 0)
                {
                    var gems = _GamePlayHelper.GetGameObjectsByGroup(ObjectGroupEnum.Gem);
                    // Each saved power-up that is no longer visible replaces one random gem. The
                    // new object takes the power-up's type and the gem's colour and position. The
                    // loop stops early once the gems run out.
                    foreach (var o in _powerUpsBeforeDigging)
                    {
                        if (gems.Count == 0) break;
                        if (o.Visible) continue;

                        var index = CellSuperVisor.DataProvider.RandomProvider.GetRandomIntegerInRange(0, gems.Count);
                        var go = gems[index];
                        var cell = CellSuperVisor.Container[go.CoordinateX, go.CoordinateY];
                        cell.DestroyGamePlayObject();
                        BaseGameObject pwUp;
                        _objectsStorage.AddGameObject(new ResourceIdentifier (o.ObjectType, go.Color), go.Coordinates, out pwUp, true);
                        // The used gem is dropped from the candidates so two power-ups never pick
                        // the same cell.
                        gems.Remove(go);
                    }

                    gems.Clear();
                }
                _powerUpsBeforeDigging.Clear();
            }
        }

        /// <summary>
        /// Rows DimY-1 down to 2 must be free of digging obstacles and blocking objects.
        /// Level-specific objects must also be absent.
        /// </summary>
        private bool CheckDigingMovement()
        {
            for (int currentRow = _GridDimension.DimY - 1; currentRow >= 2; currentRow--)
            {
                if (!CheckFreeRowFromDiggings(currentRow)) return false;
            }
            if(IsSpecificGameObjects()) return false;
            // The final condition is a ScoreText object at column 0, row -1. Without it no scroll
            // is allowed, even on a clear board.
            if (_objectsStorage.GetGameObjectByPosition(new Point(0, -1), ObjectTypeEnum.ScoreText) != null) return true;

            return false;
        }

        /// <summary>
        /// Blocks scrolling when dragonlings remain on a FeedDragonlings level, or when any prison
        /// door, prisoner, lost dragonling or mother dragonling exists anywhere in storage.
        /// </summary>
        private bool IsSpecificGameObjects()
        {
            var dragonlings = _GamePlayHelper.GetGameObjectsByGroup(ObjectGroupEnum.Dragonling);
            if (dragonlings.Count > 0 && _levelData.LevelType == LevelTargetEnum.FeedDragonlings)
            {
                return true;
            }

            var captureObjects = _GamePlayHelper.GetValidGameObjects(e => e.ObjectGroup == ObjectGroupEnum.PrisonDoor ||
                                                                         e.ObjectGroup == ObjectGroupEnum.Prisoner ||
                                                                         (e.ObjectGroup == ObjectGroupEnum.LostDragonling ||
                                                                          e.ObjectGroup == ObjectGroupEnum.MotherDragonling));
            if (captureObjects.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order matters here: announce the start, compute the distance, stop cell subscriptions,
        /// move everything, then wait for storage movement to end before calling OutOfDiggingMove.
        /// </summary>
        private IEnumerator ManageDiggingsMovePane()
        {
            CellSuperVisor.OnChanged("Game screen scrolling started event", Point.Default);
            DebugLogger.Log("Digging level scroll started");
            var rowsToScroll = CalcRowsToScroll();
            // Cell updates stay unsubscribed for the whole slide, so cells do not react to objects
            // passing through them; OutOfDiggingMove subscribes again.
            CellSuperVisor.Unsubscribe();
            yield return CellSuperVisor.StartCoroutine(DiggingsMoveFromBottom(rowsToScroll));
            yield return CellSuperVisor.StartCoroutine(_GamePlayHelper.WaitWhileMovementByObjectsStorage(OutOfDiggingMove));
        }

        /// <summary>
        /// бегаем по строкам вверх экрана, определяя строку, на которой кончаются гемы и начинаются диги, потом вычисляем требуемое кол-во строк для отъезжания, 
        /// если нужно, то корректируем его и возвращаем
        /// </summary>
        /// <returns>rowsToScroll</returns>
        private int CalcRowsToScroll()
        {
            // Walks downward from row 1 and stops at the first row whose stored objects include a
            // digging obstacle or a blocking object. It also stops at the first empty row below 0.
            int rowWithDigging = 1;

            bool isBug = false;
            while (!isBug)
            {
                var objectsInRow = Helper.FindAll(_objectsStorage.ObjectsStorageList, e => e.CoordinateY == rowWithDigging);
                
                if (objectsInRow.Count == 0 && rowWithDigging < 0)
                {
                    isBug = true;
                    break;
                }
                if (IsDiggingObstacles(objectsInRow))
                {
                    isBug = true;
                    break;
                }
                rowWithDigging--;
            }
            //грязный хак: калчулируем кол-во строк для отъезжания, если оно равно 
            //0, то отъезд будет без перегенерации 
            int rowsToScroll = _GridDimension.DimY - 1 - rowWithDigging - 1;
            // The found row is brought up to row DimY-2. For example, with DimY = 9 and the stop
            // at row -2, the distance is 9-1+2-1 = 9. This loop then shrinks it until a ScoreText
            // sits at (0, -rowsToScroll), for example 8 if only (0,-8) holds one.
            while (_objectsStorage.GetGameObjectByPosition(new Point(0, -rowsToScroll), ObjectTypeEnum.ScoreText) == null)
            {
                rowsToScroll -= 1;
            }

            // On prison levels the distance shrinks until the rows to be revealed, from
            // -rowsToScroll to -1, have every prisoner adjacent to a door.
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPrisonDoor))
            {
                bool isPrisonersCovered = false;
                while (rowsToScroll > 0 && !isPrisonersCovered)
                {
                    var prisonDoors = Helper.FindAll(_objectsStorage.ObjectsStorageList,
                        e => e.CoordinateY < 0 && e.CoordinateY >= -rowsToScroll && e.ObjectType == ObjectTypeEnum.PrisonDoor);
                    var prisoners = Helper.FindAll(_objectsStorage.ObjectsStorageList,
                        e => e.CoordinateY < 0 && e.CoordinateY >= -rowsToScroll && e.ObjectType == ObjectTypeEnum.Prisoner);
                    // Prisoners with no door in the band always cost one row. With neither
                    // prisoners nor doors, the else branch finds 0 == 0 and accepts the distance.
                    if (prisoners.Count > 0 && prisonDoors.Count == 0)
                    {
                        rowsToScroll--;
                    }
                    else
                    {
                        // Prisoners are collected without duplicates, so one prisoner next to two
                        // doors is counted once.
                        var prisonersNearDoors = new List<BaseGameObject>();
                        foreach (var door in prisonDoors)
                        {
                            var nearPrisoners = Helper.GetPrisonersNear(_objectsStorage.ObjectsStorageList, door);
                            foreach (var prisoner in nearPrisoners)
                            {
                                if (!prisonersNearDoors.Contains(prisoner))
                                {
                                    prisonersNearDoors.Add(prisoner);
                                }
                            }
                        }
                        if (prisonersNearDoors.Count == prisoners.Count)
                        {
                            isPrisonersCovered = true;
                        }
                        else
                        {
                            rowsToScroll--;
                        }
                    }
                }
            }

            // On dragonling levels the distance shrinks until the band that will be on screen
            // holds equal numbers of mother and lost dragonlings; at zero the loop ends and 0 is
            // returned.
            if (CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithLostDragonling) ||
                CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithMotherDragonling))
            {
                while (rowsToScroll > 0)
                {
                    // Matches mother or lost dragonlings with Y below 0 and at or above DimY -
                    // rowsToScroll, which can only happen when rowsToScroll exceeds DimY.
                    var outgoingDragonlings = Helper.FindAll(_objectsStorage.ObjectsStorageList,
                        e => e.CoordinateY < 0 && e.CoordinateY >= _GridDimension.DimY - rowsToScroll &&
                             (e.ObjectType == ObjectTypeEnum.MotherDragonling || e.ObjectType == ObjectTypeEnum.LostDragonling));
                    if (outgoingDragonlings.Count > 0)
                    {
                        rowsToScroll--;
                    }
                    else
                    {
                        // The rows from -rowsToScroll up to DimY-1-rowsToScroll are the ones that
                        // sit between 0 and DimY-1 after the lift.
                        var visibleObjects = Helper.FindAll(_objectsStorage.ObjectsStorageList,
                            e => e.CoordinateY >= -rowsToScroll && e.CoordinateY < _GridDimension.DimY - rowsToScroll);
                        int motherCount = Helper.FindAll(visibleObjects, e => e.ObjectType == ObjectTypeEnum.MotherDragonling).Count;
                        int lostCount = Helper.FindAll(visibleObjects, e => e.ObjectType == ObjectTypeEnum.LostDragonling).Count;
                        if (motherCount == lostCount)
                        {
                            return rowsToScroll;
                        }
                        rowsToScroll--;
                    }
                }
            }
            return rowsToScroll;
        }

        /// <summary>
        /// Sets up every object's track before starting any of them, then turns on visibility
        /// updates and yields for one frame.
        /// </summary>
        private IEnumerator DiggingsMoveFromBottom(int rowsToScroll)
        {
            foreach (var baseObject in _objectsStorage.ObjectsStorageList)
            {
                List<Point> trackList = new List<Point>();
                Point position = baseObject.Coordinates;

                // Every object, on or off screen, is lifted by the same number of rows, for
                // example Y = -1 with 3 rows moves to Y = 2.
                int targetPosition = position.Y + rowsToScroll;
                
                //handling background
                if (targetPosition >= 0 && position.Y < 0 && position.Y == -1) // отрицательная координата только у объектов на закрытых клетках
                {
                    // Objects leaving row -1 for the board are shown at once and get their
                    // background enabled; other objects rely on the per-update visibility check.
                    baseObject.Visible = true;
                    _cellBackgroundGridManager.SetEnableBackgroundUnderObject(baseObject, true);
                }

                trackList.Add(new Point(position.X, targetPosition));
                baseObject.Speed = GameConstants.SpeedDigging;
                baseObject.OwnTrackList = trackList;
            }
            // A second pass starts the movement, so no object moves before all of them have their
            // targets and speed.
            for (int i = 0; i < _objectsStorage.ObjectsStorageList.Count; i++)
            {
                _objectsStorage.ObjectsStorageList[i].MoveByOwnTrackList();
            }
            _updateItemsVisibility = true;
            yield return null;
        }

        /// <summary>
        /// Runs once storage movement has stopped; it undoes the scroll setup in reverse and then
        /// raises the completed event.
        /// </summary>
        private void OutOfDiggingMove()
        {
            _updateItemsVisibility = false;
            CellSuperVisor.Subscribe();
            // Objects lifted to Y >= DimY are destroyed before the completed event, so power-ups
            // lost this way are rebuilt in OnStopObjectsMovement.
            RemoveHiddenObjects();
            SetDefaultState();
            CellSuperVisor.UpdateMode = UpdateModeEnum.CellUpdates;
            CellSuperVisor.UnBlockMouse();

            // Objects go back to the normal falling speed after using SpeedDigging for the slide.
            foreach (var o in _objectsStorage.ObjectsStorageList)
            {
                o.Speed = GameConstants.SpeedGemY;
            }
            
            CellSuperVisor.OnChanged("Game screen scroll completed event", Point.Default);
            DebugLogger.Log("Digging level scroll completed");
        }

        /// <summary>
        /// Removes and destroys every stored object at or above row DimY.
        /// </summary>
        private void RemoveHiddenObjects()
        {
            for (int i = 0; i < _objectsStorage.ObjectsStorageList.Count; i++)
            {
                var go = _objectsStorage.ObjectsStorageList[i];
                if(go.CoordinateY >= _GridDimension.DimY)
                {
                    _objectsStorage.RemoveGameObject(go);
                    go.DestroyObject();
                    // The index steps back after each removal so the next check revisits the same
                    // slot.
                    i--;
                }
            }
        }

// это нужно не для смещения гемов, чтобы бы дигов не было, но здесь было мало критериев для остановки,
//см хелпер CheckFreeRowFromDiggings
        private bool CheckFreeRowFromDiggings(int row)
        {
            // Checks one row through the grid cells, column by column. It fails on a digging
            // obstacle, a dragon, dragonling, egg, prison, prisoner, captured, mother or lost
            // dragonling group, or a fire or moving-obstacle type.
            int column = 0;
            while (column < _GridDimension.DimX)
            {
                if (CellSuperVisor.Container[column, row].ObjectType == ObjectTypeEnum.ObstacleDigging) return false;

                var groupType = CellSuperVisor.Container[column, row].ObjectGroupType;
                var type = CellSuperVisor.Container[column, row].ObjectType;
                if (groupType == ObjectGroupEnum.Dragon)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.Dragonling)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.Egg)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.PrisonDoor)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.Prisoner)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.CapturedDragonling)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.MotherDragonling)
                {
                    return false;
                }
                if (groupType == ObjectGroupEnum.LostDragonling)
                {
                    return false;
                }
                if (type == ObjectTypeEnum.Fire)
                {
                    return false;
                }
                if (type == ObjectTypeEnum.MovingObstacle)
                {
                    return false;
                }
                column++;
            }
            return true;
        }

        /// <summary>
        /// Row test for CalcRowsToScroll on stored objects. Unlike CheckFreeRowFromDiggings it also
        /// stops on Volcano and does not stop on mother or lost dragonlings.
        /// </summary>
        private bool IsDiggingObstacles(List<BaseGameObject> objectsInRow)
        {
            foreach (var go in objectsInRow)
            {
                if (go.ObjectType == ObjectTypeEnum.ObstacleDigging) return true;

                var groupType = go.ObjectGroup;
                var type = go.ObjectType;
                if (groupType == ObjectGroupEnum.Dragon)
                {
                    return true;
                }
                if (groupType == ObjectGroupEnum.Dragonling)
                {
                    return true;
                }
                if (groupType == ObjectGroupEnum.Egg)
                {
                    return true;
                }
                if (groupType == ObjectGroupEnum.PrisonDoor)
                {
                    return true;
                }
                if (groupType == ObjectGroupEnum.Prisoner)
                {
                    return true;
                }
                if (groupType == ObjectGroupEnum.CapturedDragonling)
                {
                    return true;
                }
                if (type == ObjectTypeEnum.Fire)
                {
                    return true;
                }
                if (type == ObjectTypeEnum.Volcano)
                {
                    return true;
                }
                if (type == ObjectTypeEnum.MovingObstacle)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Answers yes only when the update check applies, the upper rows are clear, and the
        /// computed distance is above zero.
        /// </summary>
        public bool IsScrollingNeed()
        {
            if (CheckValidationForUpdate())
            {
                return CheckDigingMovement() && CalcRowsToScroll() > 0;
            }
            return false;
        }

        /// <summary>
        /// Starts a scroll directly, with the same setup as the armed path. It does not refill
        /// _powerUpsBeforeDigging, so only what the list already holds is rebuilt afterwards.
        /// </summary>
        public bool StartScrolling()
        {
            if (IsScrollingNeed())
            {
                DebugLogger.Log("DIGGING MODE: Objects are stopped");
                IsActive = true;
                CellSuperVisor.UpdateMode = UpdateModeEnum.ObjectStorage;
                CellSuperVisor.BlockMouse();
                CellSuperVisor.StartCoroutine(ManageDiggingsMovePane());
                return true;
            }            
            return false;
        }
    }
}
