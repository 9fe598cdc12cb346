using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Shared helpers: list filtering, grid geometry, conversions between the game's enums, the
    /// names used in level files, and small coroutines.
    /// </summary>
    public static class Helper
    {
        #region Fields

        /// <summary>
        /// The five gem colours in the ColorEnum order: yellow, red, blue, green, purple.
        /// </summary>
        public static readonly ColorEnum[] ColorsDefaultArray =
            {
                ColorEnum.Yellow,
                ColorEnum.Red,
                ColorEnum.Blue,
                ColorEnum.Green,
                ColorEnum.Purple
            };

        /// <summary>
        /// Level-file type names that are not an ObjectTypeEnum name.
        /// </summary>
        private static readonly Dictionary<string, ObjectTypeEnum> ObjectTypeNames = new Dictionary<string, ObjectTypeEnum>
            {
                { "stone", ObjectTypeEnum.ObstacleDigging },
                { "door", ObjectTypeEnum.PrisonDoor }
            };

        #endregion

        #region Collections

        /// <summary>
        /// Returns a new list of the items that match, in their order; an empty list when none
        /// does.
        /// </summary>
        public static List<T> FindAll<T>(IEnumerable<T> source, Predicate<T> match)
        {
            var result = new List<T>();
            foreach (var item in source)
            {
                if (match(item))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public static List<T> ConvertArrayToList<T>(this T[] array)
        {
            return new List<T>(array);
        }

        public static T[] ConvertListToArray<T>(this List<T> list)
        {
            return list.ToArray();
        }

        #endregion

        #region Grid

        /// <summary>
        /// True when the point is a cell of a grid of dimX columns by dimY rows.
        /// </summary>
        public static bool CheckPointInsideGrid(Point point, int dimX, int dimY)
        {
            return point.X > -1
                   && point.X < dimX
                   && point.Y > -1
                   && point.Y < dimY;
        }

        public static bool CheckPointInsideGrid(Point point, GridDimension dimension)
        {
            return CheckPointInsideGrid(point, dimension.DimX, dimension.DimY);
        }

        /// <summary>
        /// The up to eight cells around keyPoint that lie inside the grid. keyPoint itself is not
        /// in the list.
        /// </summary>
        public static List<Point> GetSquareNeighboursAroundPoint(Point keyPoint, int dimX, int dimY)
        {
            var list = new List<Point>();
            for (int x = keyPoint.X - 1; x <= keyPoint.X + 1; x++)
            {
                for (int y = keyPoint.Y - 1; y <= keyPoint.Y + 1; y++)
                {
                    var point = new Point(x, y);
                    if (point != keyPoint && CheckPointInsideGrid(point, dimX, dimY))
                    {
                        list.Add(point);
                    }
                }
            }
            return list;
        }

        public static List<Point> GetSquareNeighboursAroundPoint(Point keyPoint, GridDimension dimension)
        {
            return GetSquareNeighboursAroundPoint(keyPoint, dimension.DimX, dimension.DimY);
        }

        /// <summary>
        /// The other cells of the point's row, left to right. The point itself is not in the
        /// list, so a power-up never hits its own cell.
        /// </summary>
        public static List<Point> GetRowPoints(Point point, int dimX)
        {
            var list = new List<Point>();
            for (int x = 0; x < dimX; x++)
            {
                if (x != point.X)
                {
                    list.Add(new Point(x, point.Y));
                }
            }
            return list;
        }

        /// <summary>
        /// The other cells of the point's row and then of its column, all inside the grid. The
        /// point itself is not in the list.
        /// </summary>
        public static List<Point> GetCrossPoints(Point point, int dimX, int dimY)
        {
            var list = new List<Point>();
            foreach (var rowPoint in GetRowPoints(point, dimX))
            {
                if (CheckPointInsideGrid(rowPoint, dimX, dimY))
                {
                    list.Add(rowPoint);
                }
            }
            for (int y = 0; y < dimY; y++)
            {
                var columnPoint = new Point(point.X, y);
                if (y != point.Y && CheckPointInsideGrid(columnPoint, dimX, dimY))
                {
                    list.Add(columnPoint);
                }
            }
            return list;
        }

        /// <summary>
        /// An integer grid position as a float position, for the moves that work in floats.
        /// </summary>
        public static FloatPoint AdeptPosition(Point point)
        {
            return new FloatPoint(point.X, point.Y);
        }

        public static bool CheckGameObjectInsideGrid(BaseGameObject gameObject, int dimX, int dimY)
        {
            return CheckPointInsideGrid(gameObject.Coordinates, dimX, dimY);
        }

        /// <summary>
        /// The prisoners joined to the door through side-adjacent prisoners, found by coordinates
        /// among the given objects, wherever they lie, including rows outside the grid.
        /// </summary>
        public static List<BaseGameObject> GetPrisonersNear(List<BaseGameObject> objects, BaseGameObject door)
        {
            var prisoners = new List<BaseGameObject>();
            AddPrisonersNear(objects, door.Coordinates, prisoners);
            return prisoners;
        }

        /// <summary>
        /// Tries left, right, up and down; each prisoner is added once, which ends the recursion.
        /// </summary>
        private static void AddPrisonersNear(List<BaseGameObject> objects, Point position, List<BaseGameObject> prisoners)
        {
            var sidePoints = new[]
                {
                    new Point(position.X - 1, position.Y),
                    new Point(position.X + 1, position.Y),
                    new Point(position.X, position.Y + 1),
                    new Point(position.X, position.Y - 1)
                };

            foreach (var sidePoint in sidePoints)
            {
                var point = sidePoint;
                var prisoner = objects.Find(o => o.ObjectType == ObjectTypeEnum.Prisoner && o.Coordinates == point);
                if (prisoner == null || prisoners.Contains(prisoner))
                {
                    continue;
                }
                prisoners.Add(prisoner);
                AddPrisonersNear(objects, point, prisoners);
            }
        }

        #endregion

        #region Conversions

        public static ObjectTypeEnum GetGemTypeByColor(ColorEnum color)
        {
            switch (color)
            {
                case ColorEnum.Yellow:
                    return ObjectTypeEnum.GemYellow;
                case ColorEnum.Red:
                    return ObjectTypeEnum.GemRed;
                case ColorEnum.Blue:
                    return ObjectTypeEnum.GemBlue;
                case ColorEnum.Green:
                    return ObjectTypeEnum.GemGreen;
                case ColorEnum.Purple:
                    return ObjectTypeEnum.GemPurple;
                default:
                    return ObjectTypeEnum.Undefined;
            }
        }

        /// <summary>
        /// The flag that marks the type as present in the level. Types without a flag, such as
        /// effects and texts other than ScoreText, give Undefined.
        /// </summary>
        public static GameFeatureTypeEnum ConvertToGameFeature(ObjectTypeEnum objectType)
        {
            switch (objectType)
            {
                case ObjectTypeEnum.GemYellow:
                    return GameFeatureTypeEnum.IsWithGemYellow;
                case ObjectTypeEnum.GemRed:
                    return GameFeatureTypeEnum.IsWithGemRed;
                case ObjectTypeEnum.GemBlue:
                    return GameFeatureTypeEnum.IsWithGemBlue;
                case ObjectTypeEnum.GemGreen:
                    return GameFeatureTypeEnum.IsWithGemGreen;
                case ObjectTypeEnum.GemPurple:
                    return GameFeatureTypeEnum.IsWithGemPurple;
                case ObjectTypeEnum.Egg:
                    return GameFeatureTypeEnum.IsWithEgg;
                case ObjectTypeEnum.Dragonling:
                    return GameFeatureTypeEnum.IsWithDragonling;
                case ObjectTypeEnum.Dragon:
                    return GameFeatureTypeEnum.IsWithDragon;
                case ObjectTypeEnum.EmptyBlock:
                    return GameFeatureTypeEnum.IsWithEmptyBlock;
                case ObjectTypeEnum.EmptyCell:
                    return GameFeatureTypeEnum.IsWithEmptyCell;
                case ObjectTypeEnum.ObstacleDigging:
                    return GameFeatureTypeEnum.IsWithObstacleDigging;
                case ObjectTypeEnum.ScoreText:
                    return GameFeatureTypeEnum.IsWithScoreText;
                case ObjectTypeEnum.Boss:
                    return GameFeatureTypeEnum.IsWithBoss;
                case ObjectTypeEnum.Slime:
                    return GameFeatureTypeEnum.IsWithSlime;
                case ObjectTypeEnum.PrisonDoor:
                    return GameFeatureTypeEnum.IsWithPrisonDoor;
                case ObjectTypeEnum.PowerUpArrow:
                    return GameFeatureTypeEnum.IsWithPowerUpRocket;
                case ObjectTypeEnum.PowerUpBomb:
                    return GameFeatureTypeEnum.IsWithPowerUpBomb;
                case ObjectTypeEnum.PowerUpPrism:
                    return GameFeatureTypeEnum.IsWithPowerUpPrism;
                case ObjectTypeEnum.CapturedDragonling:
                    return GameFeatureTypeEnum.IsWithCapturedDragonling;
                case ObjectTypeEnum.MotherDragonling:
                    return GameFeatureTypeEnum.IsWithMotherDragonling;
                case ObjectTypeEnum.LostDragonling:
                    return GameFeatureTypeEnum.IsWithLostDragonling;
                case ObjectTypeEnum.Fire:
                    return GameFeatureTypeEnum.IsWithFire;
                case ObjectTypeEnum.Volcano:
                    return GameFeatureTypeEnum.IsWithVolcano;
                case ObjectTypeEnum.LeapingDragon:
                    return GameFeatureTypeEnum.IsWithLeapingDragon;
                case ObjectTypeEnum.Emitter:
                    return GameFeatureTypeEnum.IsWithEmitter;
                case ObjectTypeEnum.MovingObstacle:
                    return GameFeatureTypeEnum.IsWithMovingObstacle;
                default:
                    return GameFeatureTypeEnum.Undefined;
            }
        }

        /// <summary>
        /// The object a collect goal counts: a gem of that colour, a bomb, an arrow, or a prism for
        /// Rainbow.
        /// </summary>
        public static ObjectTypeEnum ConvertToObjectType(CollectItemType itemType)
        {
            switch (itemType)
            {
                case CollectItemType.Red:
                    return ObjectTypeEnum.GemRed;
                case CollectItemType.Green:
                    return ObjectTypeEnum.GemGreen;
                case CollectItemType.Blue:
                    return ObjectTypeEnum.GemBlue;
                case CollectItemType.Yellow:
                    return ObjectTypeEnum.GemYellow;
                case CollectItemType.Purple:
                    return ObjectTypeEnum.GemPurple;
                case CollectItemType.Bomb:
                    return ObjectTypeEnum.PowerUpBomb;
                case CollectItemType.Arrow:
                    return ObjectTypeEnum.PowerUpArrow;
                case CollectItemType.Rainbow:
                    return ObjectTypeEnum.PowerUpPrism;
                default:
                    return ObjectTypeEnum.Undefined;
            }
        }

        /// <summary>
        /// The colour a gem of that colour is shown with, for texts tinted by colour; white for
        /// Undefined.
        /// </summary>
        public static Color ConvertToSystemColor(this ColorEnum color)
        {
            switch (color)
            {
                case ColorEnum.Yellow:
                    return Color.yellow;
                case ColorEnum.Red:
                    return Color.red;
                case ColorEnum.Blue:
                    return Color.blue;
                case ColorEnum.Green:
                    return Color.green;
                case ColorEnum.Purple:
                    return new Color(0.5f, 0f, 0.5f);
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Colour of the chain line drawn over gems of that colour: the gem colour, or white while
        /// the chain has no colour yet.
        /// </summary>
        public static Color ConvertToSystemColorForLine(ColorEnum color)
        {
            return color.ConvertToSystemColor();
        }

        /// <summary>
        /// State of a cell holding the object: Empty for no object, then by the object's group and
        /// obstacle flag. Busy is never returned; only the cell sets it.
        /// </summary>
        public static CellStateEnum GetCellState(BaseGameObject gameObject)
        {
            if (gameObject == null)
            {
                return CellStateEnum.Empty;
            }
            if (gameObject.ObjectGroup == ObjectGroupEnum.ObstacleMoveThrough)
            {
                return CellStateEnum.ObstacleMoveThrough;
            }
            if (gameObject.ObjectGroup == ObjectGroupEnum.Emitter)
            {
                return CellStateEnum.Emitter;
            }
            if (gameObject.IsObstacle || gameObject.ObjectGroup == ObjectGroupEnum.Obstacle)
            {
                return CellStateEnum.Obstacle;
            }
            return CellStateEnum.Movable;
        }

        #endregion

        #region Level file names

        /// <summary>
        /// Colour from its name in a level file, in any case ("red", "Red"). An empty or unknown
        /// name gives Undefined.
        /// </summary>
        public static ColorEnum GetColorByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return ColorEnum.Undefined;
            }
            var found = Array.Find(Enum.GetNames(typeof(ColorEnum)), e => e.ToLower() == name.ToLower());
            if (found == null)
            {
                return ColorEnum.Undefined;
            }
            return (ColorEnum)Enum.Parse(typeof(ColorEnum), found);
        }

        /// <summary>
        /// Object type from its level-file name: the ObjectTypeEnum name in lower case with "_"
        /// between words ("captured_dragonling" is CapturedDragonling), or "stone" for the digging
        /// obstacle and "door" for the prison door. An unknown name gives Undefined.
        /// </summary>
        public static ObjectTypeEnum GetObjectTypeByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return ObjectTypeEnum.Undefined;
            }
            string key = name.ToLower();
            if (ObjectTypeNames.ContainsKey(key))
            {
                return ObjectTypeNames[key];
            }
            string typeName = key.Replace("_", string.Empty);
            var found = Array.Find(Enum.GetNames(typeof(ObjectTypeEnum)), e => e.ToLower() == typeName);
            if (found == null)
            {
                return ObjectTypeEnum.Undefined;
            }
            return (ObjectTypeEnum)Enum.Parse(typeof(ObjectTypeEnum), found);
        }

        /// <summary>
        /// "gem" takes its type from the colour name ("gem" and "red" give GemRed); any other name
        /// ignores the colour.
        /// </summary>
        public static ObjectTypeEnum GetObjectTypeByName(string name, string color)
        {
            if (name == "gem")
            {
                return GetGemTypeByColor(GetColorByName(color));
            }
            return GetObjectTypeByName(name);
        }

        #endregion

        #region Texts

        /// <summary>
        /// A name is shown only when it has a visible character; null, empty and blank names are
        /// replaced by a generic one by the callers.
        /// </summary>
        public static bool IsCorrectName(this string name)
        {
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0;
        }

        /// <summary>
        /// The number with commas between thousands, whatever the device locale: 1500 gives
        /// "1,500".
        /// </summary>
        public static string ToCommaString(this int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Waits the given seconds of scaled time, then calls the action once.
        /// </summary>
        public static IEnumerator WaitTimeWithAction(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action.Invoke();
        }

        /// <summary>
        /// Checks once per frame until no stored object follows its own track list, then calls the
        /// action once. When nothing moves at the start the action runs at once, so it always runs.
        /// </summary>
        public static IEnumerator WaitWhileMovementOwnTrack(Action action, IObjectStorage<BaseGameObject> objectsStorage)
        {
            while (objectsStorage.IsObjectsAtMoveOwnTrack())
            {
                yield return null;
            }
            action.Invoke();
        }

        #endregion
    }
}
