/*
 * Places the owning game object straight at a target instead of moving it over time: each
 * MoveToPosition overload writes the object's Coordinates or CoordinatesFloat at once. The track
 * lists, start positions and destination are only stored, and the scaling and update methods are
 * empty. Every IsAt flag reads false, so callers never see movement or scaling in progress.
 */
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Movable
{
    public class SimpleMovable : IMovable
    {
        BaseGameObject _baseObject;
        MovementCharacterEnum _movementCharacter;
        /// <summary>
        /// Exposed through OwnTrackList but not read by any method in this class.
        /// </summary>
        List<Point> _ownTrackList = new List<Point>();
        List<FloatPoint> _ownTrackListFloat = new List<FloatPoint>();


        /// <summary>
        /// Leaves the base object null, so BaseObject must be set before any MoveToPosition call,
        /// since each overload dereferences it.
        /// </summary>
        public SimpleMovable()
        {
        }

        public SimpleMovable(BaseGameObject baseGameObject)
        {
            _baseObject = baseGameObject;
        }

        public bool IsAtOwnTrackList
        {
            get
            {
                return false;
            }
        }

        public bool IsAtOwnTrackListFloat
        {
            get
            {
                return false;
            }
        }

        public BaseGameObject BaseObject
        {
            get
            {
                return _baseObject;
            }
            set
            {
                _baseObject = value;
            }
        }

        public List<Point> OwnTrackList
        {
            get
            {
                return _ownTrackList;
            }
            set
            {
                _ownTrackList = value;
            }
        }

        public Point StartPosition { get; set; }

        public List<FloatPoint> OwnTrackListFloat
        {
            get
            {
                return _ownTrackListFloat;
            }
            set
            {
                _ownTrackListFloat = value;
            }
        }

        public FloatPoint StartPositionFloat { get; set; }

        public Point TrackDestination { get; set; }

        /// <summary>
        /// Scaling and the per-frame update do nothing here, which matches IsAtScaleDown and
        /// IsAtScaleGrow always reading false.
        /// </summary>
        public void ScaleDown()
        { }

        public void ScaleGrow()
        { }

        public void CustomUpdate()
        { }

        public bool IsAtMoving
        {
            get
            {
                return false;
            }
        }

        public bool IsAtScaleDown
        {
            get
            {
                return false;
            }
        }

        public bool IsAtScaleGrow
        {
            get
            {
                return false;
            }
        }

        public MovementCharacterEnum MovementCharacter
        {
            get
            {
                return _movementCharacter;
            }
            set
            {
                _movementCharacter = value;
            }
        }

        /// <summary>
        /// Jumps the object to the point in one step; movementCharacter does not change the result
        /// and is not stored in MovementCharacter.
        /// </summary>
        public void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove)
        {
            _baseObject.Coordinates = point;
        }

        /// <summary>
        /// Builds a Point and goes through the Point overload with its default movement character,
        /// so (3, 5) ends as Coordinates = (3, 5).
        /// </summary>
        public void MoveToPosition(int coordinateX, int coordinateY)
        {
            var point = new Point(coordinateX, coordinateY);
            MoveToPosition(point);
        }

        /// <summary>
        /// Same as the one-argument float overload: the movement character is ignored and
        /// CoordinatesFloat is set directly.
        /// </summary>
        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter)
        {
            _baseObject.CoordinatesFloat = point;
        }

        public void MoveToPosition(FloatPoint point)
        {
            _baseObject.CoordinatesFloat = point;
        }

        /// <summary>
        /// Empty, so OwnTrackList is not followed and a stored track has no effect on position.
        /// </summary>
        public void MoveByOwnTrackList()
        {

        }

        public void MoveByOwnTrackListFloat()
        { }
    }
}
