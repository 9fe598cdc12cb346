/*
 * Answers grid queries for gameplay code and runs wait loops over the cell supervisor's Container,
 * indexed by column X and row Y within the grid dimension read in the constructor. Query methods
 * turn points into the T objects standing on them, scan the whole grid by color, type, group or
 * predicate, and build target point lists for bomb, arrow and prism power-ups, each with its own
 * type rules. GetPrisonersNear flood-fills through adjacent prisoners, starting beside a door. The
 * IEnumerator methods are Unity coroutines: each polls destruction, movement or scaling state once
 * per step and invokes the given action once that state settles, so nothing happens until a
 * coroutine runner steps them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;

namespace Assets.Scripts.CellSuperVisor.Helpers
{
    /// <summary>
    /// Every cell object is read with an `as T` cast, so a cell whose object is not a T counts as
    /// empty for the query methods.
    /// </summary>
    internal class GamePlayHelper<T> : IGamePlayHelper<T> where T : BaseGameObject
    {
        private readonly ICellSuperVisor _cellSuperVisor;
        private GridDimension _gridDimension;
        /// <summary>
        /// Assigned with `as`, so it is null when the supervisor's storage does not implement
        /// IObjectStorage&lt;T&gt;. Only the storage-based movement check reads it.
        /// </summary>
        private readonly IObjectStorage<T> _objectsStorage;
        private Game.DataProvider.DataProvider _dataProvider;

        public GamePlayHelper(ICellSuperVisor cellSuperVisor)
        {
            _cellSuperVisor = cellSuperVisor;
            _dataProvider = cellSuperVisor.DataProvider;
            _gridDimension = cellSuperVisor.GridDimension;
            _objectsStorage = cellSuperVisor.ObjectStorage as IObjectStorage<T>;
        }
        /// <summary>
        /// Helper supplies the candidate points. Only cells holding a non-null T are returned, so
        /// the result can be shorter than the point list.
        /// </summary>
        public List<T> GetSquareNeighboursAroundPoint(Point keyPoint)
        {
            var listOfNeighbors = new List<T>();
            var listOfNeighborsPoints = Helper.GetSquareNeighboursAroundPoint(keyPoint, _gridDimension);

            foreach (var neighborPoint in listOfNeighborsPoints)
            {
                var gamePlayObject = _cellSuperVisor.Container[neighborPoint.X, neighborPoint.Y].GamePlayObject as T;
                if (gamePlayObject != null)
                    listOfNeighbors.Add(gamePlayObject);
            }

            return listOfNeighbors;
        }

        public GridDimension Dimension
        {
            get { return _gridDimension; }
        }

        /// <summary>
        /// Picks from neighbour objects, not from distinct colors. For neighbours colored Red,
        /// Undefined, Red and Blue, the candidate list is Red, Red, Blue, so Red has two of the
        /// three entries. With no colored neighbour it falls back to Helper.ColorsDefaultArray.
        /// </summary>
        public ColorEnum GetRandomColorNear(Point point)
        {
            var neighbors = GetSquareNeighboursAroundPoint(point);
            var aviableNeighbors = neighbors.FindAll(e => e.Color != ColorEnum.Undefined);

            if (aviableNeighbors.Count == 0)
            {
                return _dataProvider.RandomProvider.GetRandomInArray(Helper.ColorsDefaultArray);
            }
            return _dataProvider.RandomProvider.GetRandomInArray(aviableNeighbors).Color;
        }

        /// <summary>
        /// Collects the distinct colors of gems on the orthogonal ring around a group of points.
        /// For tracked (2,2) and (2,3), the ring is (2,1), (1,2), (3,2), (2,4), (1,3) and (3,3),
        /// because each tracked point is also a neighbour of the other and is removed afterwards.
        /// </summary>
        public List<ColorEnum> GetGemsColorsNear(List<Point> trackedPoints)
        {
            var colors = new List<ColorEnum>();

            var listToTrackColors = new List<Point>();

            foreach (Point sample in trackedPoints)
            {
                var list = new List<Point>
                {
                    new Point(sample.X, sample.Y + 1),
                    new Point(sample.X, sample.Y - 1),
                    new Point(sample.X - 1, sample.Y),
                    new Point(sample.X + 1, sample.Y)
                };

                foreach (Point point in list)
                {
                    // Off-grid points are dropped here, so the later lookups by point never index
                    // outside Container.
                    if (CheckPointInsideGrid(point) && !listToTrackColors.Contains(point))
                        listToTrackColors.Add(point);
                }
            }

            // The tracked points themselves are removed so that only cells outside the group add
            // colors. Remove is enough because the list was already deduplicated.
            foreach (Point point in trackedPoints)
            {
                if (listToTrackColors.Contains(point))
                    listToTrackColors.Remove(point);
            }

            var gameObjects = GetGameObjectsByPoints(listToTrackColors);

            var gemsArray = Helper.FindAll(gameObjects, e => e.ObjectGroup == ObjectGroupEnum.Gem);

            foreach (var gem in gemsArray)
            {
                // Colors keep the order in which their gems were first met, with no repeats.
                if (!colors.Contains(gem.Color))
                    colors.Add(gem.Color);
            }


            return colors;
        }

        /// <summary>
        /// Same search as GetCellsNeighboursByTrackedObjects, with each matching cell reduced to
        /// its Position.
        /// </summary>
        public List<Point> GetNeighboursByTrackedObjects(List<Point> trackedPoints, ObjectTypeEnum typeOfInterest)
        {
            var list = GetCellsNeighboursByTrackedObjects(trackedPoints, typeOfInterest);
            var returnList = new List<Point>();
            foreach (var item in list)
            {
                returnList.Add(item.Position);
            }

            return returnList;
        }

        /// <summary>
        /// Checks the four orthogonal neighbours of each tracked point. Each direction is
        /// bounds-checked only on the axis it moves along, so every tracked point must itself lie
        /// inside the grid. A tracked point can show up in the result when another tracked point
        /// touches it and its type matches.
        /// </summary>
        public List<Cell> GetCellsNeighboursByTrackedObjects(IEnumerable<Point> trackedPoints, ObjectTypeEnum typeOfInterest)
        {
            var list = new List<Cell>();
            foreach (var point in trackedPoints)
            {
                var topPoint = new Point(point.X, point.Y + 1);
                var bottomPoint = new Point(point.X, point.Y - 1);
                var leftPoint = new Point(point.X - 1, point.Y);
                var rightPoint = new Point(point.X + 1, point.Y);

                if (topPoint.Y < _gridDimension.DimY)
                {
                    var cell = _cellSuperVisor.Container[topPoint.X, topPoint.Y];
                    // A cell counts only if it holds an object and its ObjectType equals
                    // typeOfInterest. Contains keeps a cell that touches several tracked points
                    // from being listed twice.
                    if (cell.GamePlayObject != null && cell.ObjectType == typeOfInterest && !list.Contains(cell))
                        list.Add(cell);
                }

                if (bottomPoint.Y > -1)
                {
                    var cell = _cellSuperVisor.Container[bottomPoint.X, bottomPoint.Y];
                    if (cell.GamePlayObject != null && cell.ObjectType == typeOfInterest && !list.Contains(cell))
                        list.Add(cell);
                }

                if (leftPoint.X > -1)
                {
                    var cell = _cellSuperVisor.Container[leftPoint.X, leftPoint.Y];
                    if (cell.GamePlayObject != null && cell.ObjectType == typeOfInterest && !list.Contains(cell))
                        list.Add(cell);
                }

                if (rightPoint.X < _gridDimension.DimX)
                {
                    var cell = _cellSuperVisor.Container[rightPoint.X, rightPoint.Y];
                    if (cell.GamePlayObject != null && cell.ObjectType == typeOfInterest && !list.Contains(cell))
                        list.Add(cell);
                }
            }

            return list;
        }

        /// <summary>
        /// flagIsWaiting starts true, so the loop always runs at least once. If every tracked cell
        /// is already empty, the action runs on the first step before any yield. Otherwise it runs
        /// on the first later step that finds them all empty, and the coroutine then ends.
        /// </summary>
        public IEnumerator WaitWhileDestroy(Action action, List<Point> trackedPoints)
        {
            bool flagIsWaiting = true;

            while (flagIsWaiting)
            {
                flagIsWaiting = IsWaitingDestroyed(trackedPoints);

                if (!flagIsWaiting)
                {
                    action.Invoke();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Bombs test the square around the point and arrows test its cross. Any other type returns
        /// an empty list without reading the grid.
        /// </summary>
        public List<Point> GetNeighboursDataForPowerUp(Point powerUpPoint, ObjectTypeEnum powerUpType, ColorEnum powerUpColor)
        {
            var listWithTrackedPoints = new List<Point>();
            IEnumerable<Point> listOfPoints;

            Func<T, ColorEnum, bool> validationFunction;

            switch (powerUpType)
            {
                case ObjectTypeEnum.PowerUpBomb:
                    listOfPoints = Helper.GetSquareNeighboursAroundPoint(powerUpPoint, _gridDimension.DimX, _gridDimension.DimY);
                    validationFunction = CheckValidTypeToBomb;
                    break;
                case ObjectTypeEnum.PowerUpArrow:
                    listOfPoints = Helper.GetCrossPoints(powerUpPoint, _gridDimension.DimX, _gridDimension.DimY);
                    // CheckValidTypeToArrow applies the same checks, in the same order, as
                    // CheckValidTypeToBomb.
                    validationFunction = CheckValidTypeToArrow;
                    break;
                default:
                    return listWithTrackedPoints;
            }

            foreach (Point point in listOfPoints)
            {
                // An empty cell gives null here, and both validators return false for null.
                T baseObject = _cellSuperVisor.Container[point.X, point.Y].GamePlayObject as T;
                if (validationFunction(baseObject, powerUpColor))
                    listWithTrackedPoints.Add(point);
            }

            return listWithTrackedPoints;
        }

        /// <summary>
        /// Prism targets come from the whole grid, not from around prismPoint: every object of
        /// prismColor that passes CheckValidTypeToPrism. Its own position is added only if that
        /// object passes the check.
        /// </summary>
        public List<Point> GetDataForPowerUpPrism(Point prismPoint, ColorEnum prismColor, bool destroyNeighborObstacles)
        {
            var trackList = new List<Point>();
            var listOfGameObjects = GetGameObjectsByColor(prismColor);

            Predicate<T> validationFunction = CheckValidTypeToPrism;

            foreach (T gameObject in listOfGameObjects)
            {
                if (validationFunction(gameObject))
                {
                    trackList.Add(gameObject.Coordinates);
                }
            }

            // Neighbours are taken only around the color targets found so far. Obstacles appended
            // in this block are not searched around again.
            if (destroyNeighborObstacles)
            {
                // Only digging obstacles, slime, fire and moving obstacles next to a target are
                // added.
                var neighbors = GetValidNeighbours(trackList, e => e.ObjectType == ObjectTypeEnum.ObstacleDigging ||
                                                                        e.ObjectType == ObjectTypeEnum.Slime ||
                                                                        e.ObjectType == ObjectTypeEnum.Fire ||
                                                                        e.ObjectType == ObjectTypeEnum.MovingObstacle);

                foreach (BaseGameObject neighbor in neighbors)
                {
                    if (!trackList.Contains(neighbor.Coordinates))
                        trackList.Add(neighbor.Coordinates);
                }
            }

            return trackList;
        }

        /// <summary>
        /// Same four-direction walk as GetCellsNeighboursByTrackedObjects, with the same rule that
        /// tracked points lie inside the grid. It tests the object with validationRule instead of
        /// the cell's type and deduplicates by object.
        /// </summary>
        private List<BaseGameObject> GetValidNeighbours(List<Point> trackedPoints, Func<BaseGameObject, bool> validationRule)
        {
            var list = new List<BaseGameObject>();

            foreach (var point in trackedPoints)
            {
                var topPoint = new Point(point.X, point.Y + 1);
                var bottomPoint = new Point(point.X, point.Y - 1);
                var leftPoint = new Point(point.X - 1, point.Y);
                var rightPoint = new Point(point.X + 1, point.Y);

                if (topPoint.Y < _gridDimension.DimY)
                {
                    var cell = _cellSuperVisor.Container[topPoint.X, topPoint.Y];
                    if (cell.GamePlayObject != null && validationRule(cell.GamePlayObject) && !list.Contains(cell.GamePlayObject))
                        list.Add(cell.GamePlayObject);
                }

                if (bottomPoint.Y > -1)
                {
                    var cell = _cellSuperVisor.Container[bottomPoint.X, bottomPoint.Y];
                    if (cell.GamePlayObject != null && validationRule(cell.GamePlayObject) && !list.Contains(cell.GamePlayObject))
                        list.Add(cell.GamePlayObject);
                }

                if (leftPoint.X > -1)
                {
                    var cell = _cellSuperVisor.Container[leftPoint.X, leftPoint.Y];
                    if (cell.GamePlayObject != null && validationRule(cell.GamePlayObject) && !list.Contains(cell.GamePlayObject))
                        list.Add(cell.GamePlayObject);
                }

                if (rightPoint.X < _gridDimension.DimX)
                {
                    var cell = _cellSuperVisor.Container[rightPoint.X, rightPoint.Y];
                    if (cell.GamePlayObject != null && validationRule(cell.GamePlayObject) && !list.Contains(cell.GamePlayObject))
                        list.Add(cell.GamePlayObject);
                }
            }

            return list;
        }

        /// <summary>
        /// Movement is checked before the loop, so if nothing is moving when the coroutine starts,
        /// the action is never invoked. Once the loop is entered, the action runs on the first
        /// check that finds every cell still, and the loop then ends.
        /// </summary>
        public IEnumerator WaitWhileMovement(Action action)
        {
            var flag = IsActiveMovement();
            while (flag)
            {
                flag = IsActiveMovement();

                if (!flag)
                {
                    action.Invoke();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Same shape as WaitWhileMovement, but it reads IsAtMoving on the objects in the object
        /// storage instead of on grid cells, and it logs on every poll.
        /// </summary>
        public IEnumerator WaitWhileMovementByObjectsStorage(Action action)
        {
            var flag = IsActiveMovementByObjectsStorage();
            while (flag)
            {
                flag = IsActiveMovementByObjectsStorage();
                DebugLogger.Log("Still Waiting ");

                if (!flag)
                {
                    DebugLogger.Log("Not Waiting");
                    action.Invoke();
                }
                yield return null;
            }
        }

        /// <summary>
        /// Because flagIsWaiting starts true, the loop is always entered, unlike WaitWhileMovement.
        /// The action runs once, on the first step where the destroy points are empty and no cell
        /// is moving. That can be the very first step.
        /// </summary>
        public IEnumerator WaitWhileDestroyAndMovement(Action action, List<Point> pointsWhereDestroy, List<Point> pointsWhereMovement)
        {
            var flagIsWaiting = true;
            var flagIsAtMoving = IsActiveMovement();
            while (flagIsWaiting || flagIsAtMoving)
            {
                flagIsWaiting = IsWaitingDestroyed(pointsWhereDestroy);
                flagIsAtMoving = IsActiveMovement();

                if (!flagIsWaiting && !flagIsAtMoving)
                {
                    action.Invoke();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Fires action once no cell is scaling down for three checks in a row inside one pass,
        /// each passing check waiting for the end of a frame. The counter resets every pass, so one
        /// busy check restarts the count, and another pass runs when scaling settles partway
        /// through one. If nothing is scaling at the start the loop never runs and action is
        /// never invoked.
        /// </summary>
        public IEnumerator WaitWhileScalingDown(Action action)
        {
            var flag = IsActiveScaleDown();
            DebugLogger.Log("Is At Scale Down: " + flag);
            int counterFrames = 0;

            // A pass that ends with flag false has counted at least one passing check. So once the
            // loop is entered, it exits only right after the action has run.
            while (flag || (counterFrames > 0 && counterFrames < 3))
            {
				// The count covers one pass only. For the checks busy, idle, idle, the pass ends
				// at 2 with flag false, so the loop repeats, and a following pass of three idle
				// checks invokes the action.
				counterFrames = 0;
				for (int i=0; i<3; i++)
				{
                    flag = IsActiveScaleDown();

                    if (!flag)
					{
                        counterFrames++;
						// Only passing checks wait for the end of the frame, so the busy checks in
						// a pass run back to back within the same frame.
						yield return new UnityEngine.WaitForEndOfFrame();
					}
				}

				if (counterFrames==3)
				{
					action.Invoke();
				}
                // A pass of three busy checks yields nothing inside the for loop. This yield makes
                // each pass give up at least one frame, so scaling can progress between passes.
                yield return null;
            }
        }

        /// <summary>
        /// Same shape as WaitWhileScalingDown; counterFrames resets every pass, and another pass
        /// runs when growing settles partway through one. An idle grid at the start still skips
        /// action.
        /// </summary>
        public IEnumerator WaitWhileScalingGrow(Action action)
        {
            var flag = IsActiveScaleGrow();
            int counterFrames = 0;

            // Same exit rule as WaitWhileScalingDown: once entered, the loop ends only after the
            // action has run on a pass of three idle checks.
            while (flag || (counterFrames > 0 && counterFrames < 3))
            {
                counterFrames = 0;
				for (int i=0; i<3; i++)
				{
                    flag = IsActiveScaleGrow();

                    if (!flag)
					{
                        counterFrames++;
						yield return new UnityEngine.WaitForEndOfFrame();
					}
				}

				if (counterFrames==3)
				{
					action.Invoke();
				}
                // Needed for the same reason as in WaitWhileScalingDown: without it, a pass of
                // busy checks would never hand a frame back to the game.
                yield return null;
            }
        }




        /// <summary>
        /// Returns true at the first tracked cell that still holds an object, and false for an
        /// empty list. The direct (T) cast throws on a non-null object that is not a T, so tracked
        /// cells must hold either nothing or a T.
        /// </summary>
        private bool IsWaitingDestroyed(IEnumerable<Point> trackedPoints)
        {
            foreach (Point point in trackedPoints)
            {
                Cell cell = _cellSuperVisor.Container[point.X, point.Y];
                var gamePlayObject = (T)cell.GamePlayObject;
                if (gamePlayObject != null)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Scans every cell and stops at the first one flagged as moving.
        /// </summary>
        public bool IsActiveMovement()
        {
            for (int i = 0; i < _gridDimension.DimX; i++)
            {
                for (int j = 0; j < _gridDimension.DimY; j++)
                {
                    Cell cell = _cellSuperVisor.Container[i, j];

                    if (cell.IsAtMoving)
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Removes null entries in place. The i-- re-checks the element that slides into the freed
        /// slot: [a, null, null, b] goes to [a, null, b] with i back at 1, then to [a, b].
        /// </summary>
        public void RefreshObjectsList(List<BaseGameObject> objectsList)
        {
            for (int i = 0; i < objectsList.Count; i++)
            {
                if (objectsList[i] == null)
                {
                    objectsList.RemoveAt(i); i--;
                }
            }
        }

        private bool IsActiveMovementByObjectsStorage()
        {
            // count is read once before the loop, so the storage list must not change size while
            // it is scanned.
            var list = _objectsStorage.ObjectsStorageList;
            var count = list.Count;
            for (int i = 0; i < count; i++)
            {
                if (list[i].IsAtMoving)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Full-grid scan with an early exit, polled by WaitWhileScalingDown.
        /// </summary>
        private bool IsActiveScaleDown()
        {
            for (int i = 0; i < _gridDimension.DimX; i++)
            {
                for (int j = 0; j < _gridDimension.DimY; j++)
                {
                    Cell cell = _cellSuperVisor.Container[i, j];

                    if (cell.IsAtScaleDown)
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Full-grid scan with an early exit, polled by WaitWhileScalingGrow.
        /// </summary>
        private bool IsActiveScaleGrow()
        {
            for (int i = 0; i < _gridDimension.DimX; i++)
            {
                for (int j = 0; j < _gridDimension.DimY; j++)
                {
                    Cell cell = _cellSuperVisor.Container[i, j];

                    if (cell.IsAtScaleGrow)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rules are tested in order and the first match decides. Captured dragonlings,
        /// dragonlings, dragons, leaping dragons and prison doors are hit only when their color
        /// matches. Eggs, prisoners, mother dragonlings and lost dragonlings never are. Digging
        /// obstacles and fire always are, even if they belong to a group rejected further down.
        /// Obstacles, move-through obstacles and emitters are rejected, and anything else, gems
        /// included, is hit.
        /// </summary>
        public bool CheckValidTypeToBomb(T baseObject, ColorEnum powerUpColor)
        {
            if (baseObject == null) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.CapturedDragonling) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.Egg) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.Dragonling) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.Prisoner) return false;
            if (baseObject.ObjectGroup == ObjectGroupEnum.Dragon) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectGroup == ObjectGroupEnum.LeapingDragon) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectGroup == ObjectGroupEnum.PrisonDoor) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.ObstacleDigging) return true;
            if (baseObject.ObjectType == ObjectTypeEnum.MotherDragonling) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.LostDragonling) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.Fire) return true;
            if (baseObject.ObjectGroup == ObjectGroupEnum.Obstacle || baseObject.ObjectGroup == ObjectGroupEnum.ObstacleMoveThrough || baseObject.ObjectGroup == ObjectGroupEnum.Emitter) return false;

            return true;
        }
        private bool CheckValidTypeToArrow(T baseObject, ColorEnum powerUpColor)
        {
            if (baseObject == null) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.CapturedDragonling) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.Egg) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.Dragonling) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.Prisoner) return false;
            if (baseObject.ObjectGroup == ObjectGroupEnum.Dragon) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectGroup == ObjectGroupEnum.LeapingDragon) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectGroup == ObjectGroupEnum.PrisonDoor) return baseObject.Color == powerUpColor;
            if (baseObject.ObjectType == ObjectTypeEnum.ObstacleDigging) return true;
            if (baseObject.ObjectType == ObjectTypeEnum.MotherDragonling) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.LostDragonling) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.Fire) return true;
            if (baseObject.ObjectGroup == ObjectGroupEnum.Obstacle || baseObject.ObjectGroup == ObjectGroupEnum.ObstacleMoveThrough || baseObject.ObjectGroup == ObjectGroupEnum.Emitter) return false;

            return true;
        }
        /// <summary>
        /// Color is already filtered by the caller, so this decides by kind only. Captured
        /// dragonlings, dragons, leaping dragons and power-ups other than a prism pass. Anything
        /// not named here, gems included, returns false.
        /// </summary>
        private bool CheckValidTypeToPrism(T baseObject)
        {
            if (baseObject == null) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.CapturedDragonling) return true;
            if (baseObject.ObjectGroup == ObjectGroupEnum.CapturedDragonling) return true;
            if (baseObject.ObjectGroup == ObjectGroupEnum.Dragon) return true;
            if (baseObject.ObjectGroup == ObjectGroupEnum.LeapingDragon) return true;
            if (baseObject.ObjectType == ObjectTypeEnum.Prisoner) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.MotherDragonling) return false;
            if (baseObject.ObjectType == ObjectTypeEnum.LostDragonling) return false;
            if (baseObject.ObjectGroup == ObjectGroupEnum.PowerUps && baseObject.ObjectType != ObjectTypeEnum.PowerUpPrism) return true;

            return false;
        }

        /// <summary>
        /// No bounds check is done, so every point must lie inside the grid. Empty cells and
        /// objects that are not a T are skipped.
        /// </summary>
        public List<T> GetGameObjectsByPoints(IEnumerable<Point> points)
        {
            var list = new List<T>();

            foreach (Point point in points)
            {
                var gameObject = _cellSuperVisor.Container[point.X, point.Y].GamePlayObject as T;
                if (gameObject != null) list.Add(gameObject);
            }

            return list;
        }

        /// <summary>
        /// Columns are scanned outer and rows inner, so results are ordered by X and then by Y:
        /// (0,2) comes before (1,0). The other whole-grid scans below follow the same order.
        /// </summary>
        public List<T> GetGameObjectsByColor(ColorEnum color)
        {
            var list = new List<T>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && gameObject.Color == color)
                        list.Add(gameObject);
                }
            }

            return list;
        }
        public List<T> GetGameObjectsByType(ObjectTypeEnum objectType)
        {
            var list = new List<T>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && gameObject.ObjectType == objectType)
                        list.Add(gameObject);
                }
            }

            return list;
        }
        public List<T> GetGameObjectsByGroup(ObjectGroupEnum objectGroup)
        {
            var list = new List<T>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && gameObject.ObjectGroup == objectGroup)
                        list.Add(gameObject);
                }
            }

            return list;
        }

        public List<T> GetGameObjectsByColorAndGroup(ColorEnum color, ObjectGroupEnum objectGroup)
        {
            var list = new List<T>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && gameObject.Color == color && gameObject.ObjectGroup == objectGroup)
                        list.Add(gameObject);
                }
            }

            return list;
        }

        /// <summary>
        /// Keeps every object at the given points except those of restrictionType. Points must lie
        /// inside the grid.
        /// </summary>
        public List<T> GetGameObjectsByPoints(IEnumerable<Point> points, ObjectTypeEnum restrictionType)
        {
            var list = new List<T>();

            foreach (Point point in points)
            {
                var gameObject = _cellSuperVisor.Container[point.X, point.Y].GamePlayObject as T;
                if (gameObject != null && gameObject.ObjectType != restrictionType)
                    list.Add(gameObject);
            }

            return list;
        }
        /// <summary>
        /// Like the overload above, but the caller's predicate decides which objects stay.
        /// </summary>
        public List<T> GetGameObjectsByPoints(IEnumerable<Point> points, Func<BaseGameObject, bool> validationRule)
        {
            var list = new List<T>();

            foreach (Point point in points)
            {
                var gameObject = _cellSuperVisor.Container[point.X, point.Y].GamePlayObject as T;
                if (gameObject != null && validationRule(gameObject))
                    list.Add(gameObject);
            }

            return list;
        }

        public List<T> GetValidGameObjects(Func<BaseGameObject, bool> validationRule)
        {
            var list = new List<T>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && validationRule(gameObject))
                        list.Add(gameObject);
                }
            }

            return list;
        }


        /// <summary>
        /// The bounds-checked lookup: an off-grid point gives null instead of an index error.
        /// </summary>
        public T GetGameObjectByPoint(Point point)
        {
            if (!CheckPointInsideGrid(point))
                return null;
            return _cellSuperVisor.Container[point.X, point.Y].GamePlayObject as T;
        }
        /// <summary>
        /// Valid ranges are 0 to DimX - 1 and 0 to DimY - 1, both inclusive.
        /// </summary>
        public bool CheckPointInsideGrid(Point point)
        {
            if (point.X > -1
                && point.X < _gridDimension.DimX
                && point.Y > -1
                && point.Y < _gridDimension.DimY)
                return true;
            return false;
        }
        /// <summary>
        /// Only compares coordinates against the edge values and does not test that the point is
        /// inside the grid. On a 5 by 5 grid, (4, 2) is on the border, and so is the off-grid point
        /// (-3, 0).
        /// </summary>
        public bool CheckPointOnGridBorder(Point point)
        {
            if (point.X == _gridDimension.DimX - 1 || point.X == 0 || point.Y == _gridDimension.DimY - 1 || point.Y == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Writes straight into the supervisor's shared TrackedPoints list, adding only points not
        /// already in it.
        /// </summary>
        public void AddCrossPointsToTrack(Point point)
        {
            IEnumerable<Point> list = Helper.GetCrossPoints(point, _gridDimension.DimX, _gridDimension.DimY);
            List<Point> trackedList = _cellSuperVisor.TrackedPoints;
            foreach (Point p in list)
            {
                if (!trackedList.Contains(p))
                    trackedList.Add(p);
            }
        }
        /// <summary>
        /// For each special point, row points from Helper are tested with validationFunction, and
        /// the object's own Coordinates are recorded. Duplicates across rows are dropped only when
        /// merging into trackedPoints, which the caller owns and which is changed in place.
        /// </summary>
        public void AddRowPointsToTrack(
            List<Point> trackedPoints,
            ColorEnum specificColor,
            List<Point> specialPoints,
            Func<T, ColorEnum, bool> validationFunction)
        {
            var rowPointsList = new List<Point>();
            if (specialPoints.Count > 0)
            {
                foreach (var point in specialPoints)
                {
                    IEnumerable<Point> list = Helper.GetRowPoints(point, _gridDimension.DimX);
                    foreach (Point p in list)
                    {
                        var gamePlayObject = _cellSuperVisor.Container[p.X, p.Y].GamePlayObject as T;
                        if (gamePlayObject != null && validationFunction(gamePlayObject, specificColor))
                            rowPointsList.Add(gamePlayObject.Coordinates);
                    }
                }
            }

            foreach (Point point in rowPointsList)
            {
                if (!trackedPoints.Contains(point))
                    trackedPoints.Add(point);
            }
        }

        /// <summary>
        /// Positions are built from the loop indices, not from the objects' Coordinates.
        /// </summary>
        public List<Point> GetListOfPositionsByType(ObjectTypeEnum objectType)
        {
            var list = new List<Point>();
            var container = _cellSuperVisor.Container;

            for (int i = 0; i < _gridDimension.DimX; ++i)
            {
                for (int j = 0; j < _gridDimension.DimY; ++j)
                {
                    var gameObject = container[i, j].GamePlayObject as T;
                    if (gameObject != null && gameObject.ObjectType == objectType)
                        list.Add(new Point(i, j));
                }
            }

            return list;
        }

        /// <summary>
        /// Starts one flood fill from each of the four sides of the door, all sharing one result
        /// list. A prisoner reached from two sides is collected once.
        /// </summary>
        public List<T> GetPrisonersNear(Point coordinates)
        {
            var prisoners = new List<T>();
            GetPrisonersNear(new Point(coordinates.X - 1, coordinates.Y), prisoners, coordinates);
            GetPrisonersNear(new Point(coordinates.X + 1, coordinates.Y), prisoners, coordinates);
            GetPrisonersNear(new Point(coordinates.X, coordinates.Y + 1), prisoners, coordinates);
            GetPrisonersNear(new Point(coordinates.X, coordinates.Y - 1), prisoners, coordinates);
            return prisoners;
        }
        /// <summary>
        /// Recursive flood fill over orthogonally adjacent prisoners. Off-grid points, empty cells,
        /// objects already collected and non-prisoners end a branch, and the Contains check stops
        /// revisits. Recursion depth grows with the size of the connected prisoner group.
        /// </summary>
        private void GetPrisonersNear(Point position, List<T> prisoners, Point targetDoor)
        {
            if (!CheckPointInsideGrid(position)) return;
            T gameObject = _cellSuperVisor.Container[position.X, position.Y].GamePlayObject as T;
            if (prisoners.Contains(gameObject) || gameObject == null) return;
            if (gameObject.ObjectType != ObjectTypeEnum.Prisoner) return;
            // A prisoner that also borders a different door is skipped if any prisoner beside
            // targetDoor borders no other door, or if something was already collected. It is taken
            // only as the first find, and only when every prisoner beside targetDoor also touches
            // another door or none are beside it.
            if (PrisonDoorNear(position, targetDoor))
            {
                var prisonersNeighbors = GetSideNeighbors(targetDoor, ObjectTypeEnum.Prisoner);
                int neighborsAmount = 0;
                foreach (BaseGameObject neighbor in prisonersNeighbors)
                {
                    if (PrisonDoorNear(neighbor.Coordinates, targetDoor))
                        neighborsAmount++;
                }
                if (prisonersNeighbors.Count > 0 && neighborsAmount < prisonersNeighbors.Count) return;
                if (prisoners.Count > 0) return;
            }
            prisoners.Add(gameObject);
            GetPrisonersNear(new Point(position.X - 1, position.Y), prisoners, targetDoor);
            GetPrisonersNear(new Point(position.X + 1, position.Y), prisoners, targetDoor);
            GetPrisonersNear(new Point(position.X, position.Y + 1), prisoners, targetDoor);
            GetPrisonersNear(new Point(position.X, position.Y - 1), prisoners, targetDoor);
        }
        /// <summary>
        /// True if any in-grid orthogonal neighbour is a prison door cell other than targetDoor
        /// itself. The type is read from the cell, not from the object on it.
        /// </summary>
        private bool PrisonDoorNear(Point position, Point targetDoor)
        {
            var points = new List<Point>();
            points.Add(new Point(position.X - 1, position.Y));
            points.Add(new Point(position.X + 1, position.Y));
            points.Add(new Point(position.X, position.Y + 1));
            points.Add(new Point(position.X, position.Y - 1));
            foreach (Point point in points)
            {
                if (!CheckPointInsideGrid(point)) continue;
                Cell cell = _cellSuperVisor.Container[point.X, point.Y];
                if (cell == null) continue;
                if (cell.ObjectType != ObjectTypeEnum.PrisonDoor) continue;
                if (point.Equals(targetDoor)) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Collects the objects of in-grid orthogonal neighbour cells whose cell ObjectType equals
        /// type. They are kept as BaseGameObject, without the cast to T.
        /// </summary>
        private List<BaseGameObject> GetSideNeighbors(Point position, ObjectTypeEnum type)
        {
            var gameObjects = new List<BaseGameObject>();
            var points = new List<Point>();
            points.Add(new Point(position.X - 1, position.Y));
            points.Add(new Point(position.X + 1, position.Y));
            points.Add(new Point(position.X, position.Y + 1));
            points.Add(new Point(position.X, position.Y - 1));
            foreach (Point point in points)
            {
                if (!CheckPointInsideGrid(point)) continue;
                Cell cell = _cellSuperVisor.Container[point.X, point.Y];
                if (cell == null) continue;
                if (cell.ObjectType != type) continue;
                gameObjects.Add(cell.GamePlayObject);
            }
            return gameObjects;
        }
    }
}
