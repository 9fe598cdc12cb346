/*
 * Moves a prism-effect object to a target along a Vector3.Slerp arc timed by Time.time rather than
 * by a per-call step, as an IMovable whose track-list and scaling members do nothing.
 * MoveToPosition records the start cell, the target and the start time and raises "Start Move Game
 * Object". Each CustomUpdate recomputes the position from elapsed time, and arrival writes both
 * coordinate forms and raises "Move To Position End".
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Strategy.Classes.Movable
{
    internal class PrismEffectMovable : IMovable
    {
        #region .ctor

        public PrismEffectMovable(BaseGameObject baseObject) 
        { 
            BaseObject = baseObject; 
        }

        #endregion
  
        #region interface implementation

        public bool IsAtMoving { get; private set; }

        public bool IsAtScaleDown { get { return false; } }

        public bool IsAtScaleGrow { get { return false; } }

        public bool IsAtOwnTrackList { get { return false; } }

        public bool IsAtOwnTrackListFloat { get { return false; } }

        public BaseGameObject BaseObject { get; set; }

        public List<Point> OwnTrackList { get; set; }

        public List<FloatPoint> OwnTrackListFloat { get; set; }

        public Point StartPosition { get; set; }

        public FloatPoint StartPositionFloat { get; set; }

        public Point TrackDestination { get; set; }

        public MovementCharacterEnum MovementCharacter { get; set; }

        
        public void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.Classic) 
        { 
            // Helper.AdeptPosition converts the cell into the FloatPoint used by the float
            // overload.
            MoveToPosition(Helper.AdeptPosition(point), movementCharacter); 
        }

        public void MoveToPosition(int coordinateX, int coordinateY) 
        { 
            MoveToPosition(new Point(coordinateX, coordinateY), MovementCharacterEnum.Classic); 
        }

        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.Classic)
        {
            _destination = point;
            // The arc starts from the logical CoordinatesFloat, not from the current transform
            // position.
            _startPosition = BaseObject.CoordinatesFloat;
            IsAtMoving = true;
            _moveToPositionFlag = true;
            _movingStartTime = Time.time;

            BaseObject.OnChanged("Start Move Game Object");
        }

        public void CustomUpdate() 
        { 
            UpdateMoveToPosition(); 
        }

        public void MoveByOwnTrackList()
        {
            // none used
        }

        public void MoveByOwnTrackListFloat()
        {
            // none used
        }

        public void ScaleDown()
        {
            // none used
        }

        public void ScaleGrow()
        {
            // none used
        }

        #endregion

        private void UpdateMoveToPosition()
        {
            if (_moveToPositionFlag)
            {
                Vector3 start = new Vector3(_startPosition.X * 3, _startPosition.Y * 3, BaseObject.FixedZPosition);
                Vector3 destination = new Vector3(_destination.X * 3, _destination.Y * 3, BaseObject.FixedZPosition);

                // Slerp interpolates direction and length about the world origin, so the path arcs
                // rather than running straight. Unity clamps t to [0, 1], so the target is reached
                // after 1 / Speed seconds, e.g. 0.5 s at Speed 2; with Speed 0, t stays 0 and the
                // object stays at the start.
                BaseObject.transform.position = Vector3.Slerp(start, destination, (Time.time - _movingStartTime) * BaseObject.Speed);

                if (CheckPositioning(_destination))
                {
                    BaseObject.CoordinatesFloat = _destination;
                    // The integer cell is truncated from the float target: (2.7, 1.2) gives (2,
                    // 1).
                    BaseObject.Coordinates = new Point((int)_destination.X, (int)_destination.Y);
                    StopMove();
                }
            }
        }

        /// <summary>
        /// Runs after both coordinate forms are written, so listeners of "Move To Position End" see
        /// the final cell.
        /// </summary>
        private void StopMove()
        {
            _moveToPositionFlag = false;
            IsAtMoving = false;
            BaseObject.OnChanged("Move To Position End");
        }

        private bool CheckPositioning(FloatPoint destination)
        {
            Vector3 destinationVector = new Vector3(destination.X * 3, destination.Y * 3, BaseObject.FixedZPosition);
            Vector3 loss = BaseObject.transform.position - destinationVector;
            // Arrival allows 0.001 per axis rather than exact equality.
            if (Math.Abs(loss.x) <= 0.001f && Math.Abs(loss.y) <= 0.001f && Math.Abs(loss.z) <= 0.001f) { return true; }

            return false;
        }

        #region private data
        
        private FloatPoint _destination;

        private FloatPoint _startPosition;

        private bool _moveToPositionFlag;

        private float _movingStartTime;

        #endregion
    }
}
