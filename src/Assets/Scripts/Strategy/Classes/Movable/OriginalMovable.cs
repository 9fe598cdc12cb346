/*
 * Moves a game object between grid cells, whose world position is three times the cell
 * coordinates, and scales it down or back up, with an integer mode and a parallel float mode.
 * Public methods only store targets and set flags; CustomUpdate, called repeatedly by the owner,
 * advances each active animation one step. MoveByOwnTrackList trims the object's OwnTrackList and
 * arms a flag, the next CustomUpdate issues MoveToPosition with the OwnTrack character, and each
 * arrival asks FollowByOwnTrackIfPossible for the next waypoint until the list runs out. Diagonal
 * legs raise Speed, which is restored from _defaultSpeed when the move stops.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Configuration;

using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

using Assets.Scripts.GameObjects.BaseGameObjects;

namespace Assets.Scripts.Strategy.Classes.Movable
{
    /// <summary>
    /// Содержит реализацию класса передвижения игровых объектов.
    /// </summary>
    public sealed class OriginalMovable : IMovable
    {
        #region .ctor

        /// <summary>
        /// _defaultScale is captured only here, so ScaleGrow returns to the scale the object had
        /// when this mover was built.
        /// </summary>
        public OriginalMovable(BaseGameObject baseGameObject)
        {
            _baseGameObject = baseGameObject;
            IsAtOwnTrackList = false;
            _flagMoveByOwnTrackList = false;
            IsAtOwnTrackListFloat = false;
            _flagMoveByOwnTrackListFloat = false;
            _defaultScale = _baseGameObject.transform.localScale;
        }

        #endregion

        #region interface implementation

        /// <summary>
        /// Does nothing when the object is missing or already on the cell. With the default
        /// character AutoSearchAtBottomMove the arrival ends in StopMove; only OwnTrack makes the
        /// arrival continue along the track list.
        /// </summary>
        public void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove)
        {
            if (_baseGameObject == null) { return; }

            if (_baseGameObject.Coordinates == point) { return; }
            
            _movementCharacter = movementCharacter;         

            // A running move may still carry a diagonal boost in Speed, so it is put back first;
            // otherwise the boosted value would be saved as the new default.
            if (_moveToPositionFlag) { _baseGameObject.Speed = _defaultSpeed; }
            _defaultSpeed = _baseGameObject.Speed;        

            _endPositionX = point.X;
            _endPositionY = point.Y;

            // Compared against the current logical Coordinates, which change only on arrival; this
            // can only set the diagonal flag, and the update step consumes it.
            CheckDiagonalCharacter(_endPositionX, _endPositionY);

            // Any scale-down is undone on the spot by snapping back to DefaultScaleState.
            _baseGameObject.transform.localScale = _baseGameObject.DefaultScaleState;

            var moveEffects = _baseGameObject.MoveEffectsInstance;

            if (_baseGameObject.IsWithFallEffect)
            {
                if (moveEffects != null) { moveEffects.StartWatchFallEffect(); }
            }
            else
            {
                if (moveEffects != null) { moveEffects.StopWatchFallEffect(); }
            }

            // Raised on every move that passes the early returns, before the move flags are set.
            _baseGameObject.OnChanged("Jump Before Falling");
            IsAtMoving = true;
            _moveToPositionFlag = true;

            // Skipped while a track walk has set the flag to Internal; StopMove sets it back to
            // External.
            if (_callEventFlag == CharacterCallMoving.External) { _baseGameObject.OnChanged("Start Move Game Object"); }
        }

        private void UpdateMoveToPosition()
        {
            if (_moveToPositionFlag)
            {
                var moveEffects = _baseGameObject.MoveEffectsInstance;
                if (moveEffects != null)
                {
                    // While a jump effect plays, the move pauses entirely: no step is taken and
                    // arrival is not checked.
                    if (moveEffects.IsUnderJumpEffect) { return; }
                }

                if (_baseGameObject.IsIncreaseSpeed == false)
                {
                    // A diagonal leg covers about √2 times the distance of a straight one, so
                    // Speed is raised by 1.42 once per leg, e.g. 0.05 becomes 0.071, and the
                    // pre-boost value is kept in _defaultSpeed. When IsIncreaseSpeed is set the
                    // boost is skipped and the flag is only cleared.
                    if (_isDiagonalMovements)
                    {
                        _defaultSpeed = _baseGameObject.Speed;
                        _baseGameObject.Speed *= 1.42f;
                        _isDiagonalMovements = false;
                    }
                }
                else
                {
                    if (_isDiagonalMovements) { _isDiagonalMovements = false; }
                }                 

                // World units per call: Speed 0.05 with Time.deltaTime 0.02 gives 0.05 × 100 ×
                // 0.02 × 3 = 0.3, so a straight one-cell leg of 3 units takes 10 calls.
                float deltaPosition = _baseGameObject.Speed * 100f * Time.deltaTime * 3;
                
                var destination = new Vector3(_endPositionX * 3, _endPositionY * 3, _baseGameObject.FixedZPosition);

                _baseGameObject.transform.position = Vector3.MoveTowards(_baseGameObject.transform.position, destination, deltaPosition);

                // Coordinates are written only here, after the transform has reached the target.
                if (CheckPositioning(_endPositionX, _endPositionY))
                {
                    _baseGameObject.Coordinates = new Point(_endPositionX, _endPositionY);
                    if (_movementCharacter == MovementCharacterEnum.OwnTrack) { FollowByOwnTrackIfPossible(); }
                    else { StopMove(); }
                }
            }
        }

        private void UpdateMoveToPositionFloat()
        {
            // Float counterpart of UpdateMoveToPosition; it has no jump-effect pause and boosts
            // diagonals by Mathf.Sqrt(2).
            if (_moveToPositionFlagFloat)
            {
                if (_baseGameObject.IsIncreaseSpeed == false)
                {
                    if (_isDiagonalMovements)
                    {
                        _defaultSpeed = _baseGameObject.Speed;
                        _baseGameObject.Speed *= Mathf.Sqrt(2);
                        _isDiagonalMovements = false;
                    }
                }
                else
                {
                    if (_isDiagonalMovements) { _isDiagonalMovements = false; }
                }

                float deltaPositionFloat = _baseGameObject.Speed * 100f * Time.deltaTime * 3;
                var destinationFloat = new Vector3(_endPositionXFloat * 3, _endPositionYFloat * 3, _baseGameObject.FixedZPosition);
                _baseGameObject.transform.position = Vector3.MoveTowards(_baseGameObject.transform.position, destinationFloat, deltaPositionFloat);

                if (CheckPositioning(_endPositionXFloat, _endPositionYFloat))
                {
                    _baseGameObject.CoordinatesFloat = new FloatPoint(_endPositionXFloat, _endPositionYFloat);
                    if (_movementCharacter == MovementCharacterEnum.OwnTrack) { FollowByOwnTrackIfPossibleFloat(); }
                    else { StopMoveFloat(); }
                }
            }
        }

        /// <summary>
        /// Retargets the running move to the waypoint at _ownTrackCounter, so no new "Start Move"
        /// event is raised. With list [A, B] and counter 0, reaching A retargets A itself and the
        /// counter becomes 1; on the next update the object is already at A, so B becomes the
        /// target; reaching B finds counter 2 equal to Count and ends the walk.
        /// </summary>
        private void FollowByOwnTrackIfPossible()
        {
            if (_ownTrackCounter < _baseGameObject.OwnTrackList.Count)
            {
                _callEventFlag = CharacterCallMoving.Internal;
                // Clears any diagonal boost from the finished leg before CheckDiagonalCharacter
                // decides on the next one.
                _baseGameObject.Speed = _defaultSpeed;

                var moveDestination = _baseGameObject.OwnTrackList[_ownTrackCounter];

                _endPositionX = moveDestination.X;
                _endPositionY = moveDestination.Y;

                CheckDiagonalCharacter(_endPositionX, _endPositionY);
            } 

            // Raised on every arrival during a walk, the last one included.
            _baseGameObject.OnChanged("Game Object moved to point at own track list");

            if (_ownTrackCounter == _baseGameObject.OwnTrackList.Count)
            {
                _movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove;
                IsAtOwnTrackList = false;
                StopMove();
            }

            _ownTrackCounter++;
        }

        /// <summary>
        /// Float version of FollowByOwnTrackIfPossible, reading the object's OwnTrackListFloat and
        /// ending with StopMoveFloat.
        /// </summary>
        private void FollowByOwnTrackIfPossibleFloat()
        {
            if (_ownTrackCounter < _baseGameObject.OwnTrackListFloat.Count)
            {
                _callEventFlag = CharacterCallMoving.Internal;
                _baseGameObject.Speed = _defaultSpeed;

                var moveDestination = _baseGameObject.OwnTrackListFloat[_ownTrackCounter];

                _endPositionXFloat = moveDestination.X;
                _endPositionYFloat = moveDestination.Y;

                CheckDiagonalCharacter(_endPositionXFloat, _endPositionYFloat);
            }

            _baseGameObject.OnChanged("Game Object moved to point at own track list");

            if (_ownTrackCounter == _baseGameObject.OwnTrackListFloat.Count)
            {
                _movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove;
                IsAtOwnTrackListFloat = false;
                StopMoveFloat();
            }

            _ownTrackCounter++;
        }

        /// <summary>
        /// Relies on Unity's Vector3 equality, which tolerates tiny float differences; MoveTowards
        /// lands exactly on the target once within one step, so the arriving call passes.
        /// </summary>
        private bool CheckPositioning(int endX, int endY)
        {
            if (_baseGameObject.transform.position == new Vector3(endX * 3, endY * 3, _baseGameObject.FixedZPosition)) { return true; }
            return false;
        }

        private bool CheckPositioning(float endX, float endY)
        {
            if (_baseGameObject.transform.position == new Vector3(endX * 3, endY * 3, _baseGameObject.FixedZPosition)) { return true; }
            return false;
        }

        private void CheckDiagonalCharacter(int endX, int endY)
        {
            // Diagonal only when both axes change; a move along a row or column leaves the flag as
            // it was.
            if (endX != _baseGameObject.CoordinateX && endY != _baseGameObject.CoordinateY) { _isDiagonalMovements = true; }
        }

        private void CheckDiagonalCharacter(float endX, float endY)
        {
            // Float axes count as changed only when they differ by more than 0.1, so (1, 1) to (2,
            // 1.05) is not diagonal.
            if (Math.Abs(endX - _baseGameObject.CoordinateXFloat) > 0.1f && Math.Abs(endY - _baseGameObject.CoordinateYFloat) > 0.1f) { _isDiagonalMovements = true; }
        }

        /// <summary>
        /// Ends an integer move: restores the pre-boost speed, resets the track counter and lets
        /// the next external MoveToPosition raise "Start Move Game Object" again.
        /// </summary>
        private void StopMove()
        {
            _callEventFlag = CharacterCallMoving.External;
            _moveToPositionFlag = false;
            _isDiagonalMovements = false;
            _baseGameObject.Speed = _defaultSpeed;
            IsAtMoving = false;
            _ownTrackCounter = 0;
            _baseGameObject.OnChanged("Move To Position End");
        }

        /// <summary>
        /// Same as StopMove for the float mode; both clear IsAtMoving and _ownTrackCounter, which
        /// the two modes share.
        /// </summary>
        private void StopMoveFloat()
        {
            _callEventFlag = CharacterCallMoving.External;
            _moveToPositionFlagFloat = false;
            _isDiagonalMovements = false;
            _baseGameObject.Speed = _defaultSpeed;
            IsAtMoving = false;
            _ownTrackCounter = 0;
            _baseGameObject.OnChanged("Move To Position End");
        }

        /// <summary>
        /// Unlike the other overloads this passes Classic, so the move stops on arrival.
        /// </summary>
        public void MoveToPosition(int coordinateX, int coordinateY)
        {
            Point point = new Point(coordinateX, coordinateY);
            MoveToPosition(point, MovementCharacterEnum.Classic);
        }

        /// <summary>
        /// Float entry point with a shorter setup than the integer one: it saves Speed as the
        /// default and resets scale and fall-effect watching, and in this mode the diagonal boost
        /// comes only from FollowByOwnTrackIfPossibleFloat.
        /// </summary>
        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove)
        {            
            if (_baseGameObject.CoordinatesFloat == point) { return; }

            _movementCharacter = movementCharacter;
            IsAtMoving = true;
            _defaultSpeed = _baseGameObject.Speed;
            _endPositionXFloat = point.X;
            _endPositionYFloat = point.Y;
            _baseGameObject.transform.localScale = _baseGameObject.DefaultScaleState;

            var moveEffects = _baseGameObject.MoveEffectsInstance;

            if (_baseGameObject.IsWithFallEffect)
            {
                if (moveEffects != null) { moveEffects.StartWatchFallEffect(); }
 
            }
            else
            {
                if (moveEffects != null) { moveEffects.StopWatchFallEffect(); }
            }

            if (_callEventFlag == CharacterCallMoving.External) { _baseGameObject.OnChanged("Start Move Game Object"); }
            _moveToPositionFlagFloat = true;
        }

        /// <summary>
        /// The move step runs before the track-list step, so a track armed since the last call
        /// issues its first MoveToPosition here and starts moving on the next call. Scaling runs
        /// after movement and independently of it.
        /// </summary>
        public void CustomUpdate()
        {
            UpdateMoveToPosition();
            UpdateMoveByOwnTrackList();
            UpdateMoveToPositionFloat();
            UpdateMoveByOwnTrackListFloat();
            UpdateScaleDown();
            UpdateScaleGrow();
        }

        private void UpdateScaleDown()
        {
            if (_flagScaleDown)
            {
                // Shrinks at Speed × GameConstants.SpeedScaleDown per second toward a uniform
                // scale of GameConstants.TimeDeltaScaleDown.
                float scaleDeltaUnits = _baseGameObject.Speed * GameConstants.SpeedScaleDown * Time.deltaTime;
               
                var targetScale = new Vector3(GameConstants.TimeDeltaScaleDown, GameConstants.TimeDeltaScaleDown, GameConstants.TimeDeltaScaleDown);

                _baseGameObject.transform.localScale = Vector3.MoveTowards(_baseGameObject.transform.localScale, targetScale, scaleDeltaUnits);

                if (CheckScaleDown(targetScale)) 
                {
                    _flagScaleDown = false;
                    IsAtScaleDown = false;
                    // Once shrunk, the renderer is hidden; ScaleGrow shows it again.
                    if (_baseGameObject.GetComponent<Renderer>() != null) { _baseGameObject.GetComponent<Renderer>().enabled = false; }
                }
            }
        }

        private void UpdateScaleGrow()
        {
            if (_flagScaleGrow)
            {
                // Grows back toward _defaultScale at Speed × GameConstants.SpeedScaleGrow per
                // second.
                float scaleDeltaUnits = _baseGameObject.Speed * GameConstants.SpeedScaleGrow * Time.deltaTime;

                var targetScale = _defaultScale;

                _baseGameObject.transform.localScale = Vector3.MoveTowards(_baseGameObject.transform.localScale, targetScale, scaleDeltaUnits);

                if (CheckScaleGrow(targetScale)) 
                { 
                    _flagScaleGrow = false;
                    IsAtScaleGrow = false;
                }
            }
        }

        /// <summary>
        /// Only x and y are compared; z is not checked.
        /// </summary>
        private bool CheckScaleGrow(Vector3 targetScale)
        { 
            if (_baseGameObject.transform.localScale.x >= targetScale.x) 
            {
                if (_baseGameObject.transform.localScale.y >= targetScale.y) { return true; }
            }

            return false;
        }
        
        private bool CheckScaleDown(Vector3 targetScale) 
        {
            if (_baseGameObject.transform.localScale.x <= targetScale.x)
            {
                if (_baseGameObject.transform.localScale.y <= targetScale.y) { return true; }
            }

            return false;
        }

        #endregion

        #region public properties

        public bool IsAtMoving { get; private set; }

        public bool IsAtScaleDown { get; private set; }

        public bool IsAtScaleGrow { get; private set; }

        public BaseGameObject BaseObject 
        {
            get { return _baseGameObject; }
            set { _baseGameObject = value; }
        }

        public List<Point> OwnTrackList
        {
            get { return _ownTrackList; }
            set { _ownTrackList = value; }
        }

        public Point StartPosition { get; set; }

        public List<FloatPoint> OwnTrackListFloat
        {
            get { return _ownTrackListFloat; } 
            set { _ownTrackListFloat = value; }
        }
        public FloatPoint StartPositionFloat { get; set; }

        public Point TrackDestination { get; set; }

        /// <summary>
        /// Only arms the flag; the shrinking happens in later CustomUpdate calls.
        /// </summary>
        public void ScaleDown() 
        {
            _flagScaleDown = true;
            IsAtScaleDown = true;
        }

        public void ScaleGrow() 
        {
            _flagScaleGrow = true;
            IsAtScaleGrow = true;
            // The renderer is shown at the start of growth, before any scaling step.
            if (_baseGameObject.GetComponent<Renderer>() != null) { _baseGameObject.GetComponent<Renderer>().enabled = true; }
        }

        public bool IsAtOwnTrackList { get; private set; }
        public bool IsAtOwnTrackListFloat { get; private set; }
        public void MoveByOwnTrackList()
        {
                // Works on the object's own OwnTrackList, not this class's OwnTrackList property,
                // which is backed by a separate field; the list is edited in place.
                List<Point> trackList = _baseGameObject.OwnTrackList;
                if (trackList.Count == 0) { return; }
                var current = new Point(trackList[0].X, trackList[0].Y);

                // Drops the leading waypoints the object already stands on. Without this, the
                // first leg would hit MoveToPosition's same-cell early return.
                while (trackList.Count != 0 && _baseGameObject.Coordinates == trackList[0]) { trackList.RemoveAt(0); }
                
            

            if (_baseGameObject.OwnTrackList.Count != 0)
            {
                // Removes back-to-back duplicates so no leg targets the cell the previous one
                // ended on.
                ApplyFilterToList();

                // Only the first waypoint is stored; UpdateMoveByOwnTrackList starts the move on
                // the next CustomUpdate, and FollowByOwnTrackIfPossible reads the rest from the
                // list.
                _validStartPosition = _baseGameObject.OwnTrackList[0];
                _flagMoveByOwnTrackList = true;
                IsAtOwnTrackList = true;
                _destination = _baseGameObject.OwnTrackList[_baseGameObject.OwnTrackList.Count - 1];
            }
        }

        public void MoveByOwnTrackListFloat()
        {
            List<FloatPoint> trackListFloat = _baseGameObject.OwnTrackListFloat;
            if (trackListFloat.Count == 0) { return; }
            var currentFloat = new FloatPoint(trackListFloat[0].X, trackListFloat[0].Y);

            // Drops one matching leading waypoint, whereas the integer version drops every leading
            // match.
            if (_baseGameObject.CoordinatesFloat == currentFloat) 
            {
                trackListFloat.Remove(currentFloat);
            }
            if (_baseGameObject.OwnTrackListFloat.Count != 0)
            {
                ApplyFilterToListFloat();

                _validStartPositionFloat = _baseGameObject.OwnTrackListFloat[0];
                _flagMoveByOwnTrackListFloat = true;
                IsAtOwnTrackListFloat = true;
                _destinationFloat = _baseGameObject.OwnTrackListFloat[_baseGameObject.OwnTrackListFloat.Count - 1];
            }
        }

        /// <summary>
        /// Removes only adjacent duplicates, stepping i back after each removal to recheck the same
        /// spot: [A, A, B, B, A] becomes [A, B, A].
        /// </summary>
        private void ApplyFilterToList()
        {
            for (int i = 1; i < _baseGameObject.OwnTrackList.Count; i++)
            {
                if (_baseGameObject.OwnTrackList[i] == _baseGameObject.OwnTrackList[i - 1])
                {
                    _baseGameObject.OwnTrackList.RemoveAt(i);
                    i--;
                }
            }
        }

        private void ApplyFilterToListFloat()
        {
            for (int i = 1; i < _baseGameObject.OwnTrackListFloat.Count; i++)
            {
                if (_baseGameObject.OwnTrackListFloat[i] == _baseGameObject.OwnTrackListFloat[i - 1])
                {
                    _baseGameObject.OwnTrackListFloat.RemoveAt(i);
                    i--;
                }
            }
        }

        private void UpdateMoveByOwnTrackList()
        {
            if (_flagMoveByOwnTrackList)
            {
                // The flag is cleared right after the call so the track is started once; the
                // OwnTrack character makes each arrival continue the walk.
                MoveToPosition(_validStartPosition, MovementCharacterEnum.OwnTrack);
                _flagMoveByOwnTrackList = false;
            }
        }

        private void UpdateMoveByOwnTrackListFloat()
        {
            if (_flagMoveByOwnTrackListFloat)
            {
                MoveToPosition(_validStartPositionFloat, MovementCharacterEnum.OwnTrack);
                _flagMoveByOwnTrackListFloat = false;
            }
        }

        public MovementCharacterEnum MovementCharacter
        {
            get { return _movementCharacter; }
            set { _movementCharacter = value; }
        }

        #endregion

        #region private data

        private BaseGameObject _baseGameObject;

        private int _endPositionX;

        private int _endPositionY;

        private float _endPositionXFloat;

        private float _endPositionYFloat;

        /// <summary>
        /// Set by CheckDiagonalCharacter and consumed by the next update step, which applies the
        /// speed boost once.
        /// </summary>
        private bool _isDiagonalMovements;

        /// <summary>
        /// Internal while a track walk is following waypoints, External after StopMove; decides
        /// whether MoveToPosition raises "Start Move Game Object".
        /// </summary>
        private CharacterCallMoving _callEventFlag;

        private bool _moveToPositionFlag;

        private bool _moveToPositionFlagFloat;

        /// <summary>
        /// Speed before any diagonal boost; put back into Speed on each stop and each new track
        /// leg.
        /// </summary>
        private float _defaultSpeed;

        private Point _destination;

        private FloatPoint _destinationFloat;

        private bool _flagMoveByOwnTrackList;

        private bool _flagMoveByOwnTrackListFloat;

        /// <summary>
        /// Index of the next waypoint in the object's track list; StopMove and StopMoveFloat reset
        /// it to 0, and both modes share it.
        /// </summary>
        private int _ownTrackCounter;

        private MovementCharacterEnum _movementCharacter = MovementCharacterEnum.Classic;

        private Point _validStartPosition = Point.Default;

        private FloatPoint _validStartPositionFloat = FloatPoint.Default;

        private bool _flagScaleDown;

        private bool _flagScaleGrow;

        private Vector3 _defaultScale;

        private List<Point> _ownTrackList = new List<Point>();

        private List<FloatPoint> _ownTrackListFloat = new List<FloatPoint>();
        
        #endregion
    }
}
