/*
 * Moves a score text object toward a target at a fixed pace, as an IMovable whose track-list and
 * scaling members do nothing. MoveToPosition stores the target and raises "Start Move Game
 * Object"; each later CustomUpdate takes one step, and arrival sets CoordinatesFloat and raises
 * "Move To Position End".
 */
using UnityEngine;

using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

using System.Collections.Generic;

namespace Assets.Scripts.Strategy.Classes.Movable
{
    internal class ScoreTextMovable : IMovable
    {
        #region .ctor

        public ScoreTextMovable(BaseGameObject baseObject)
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
            // Helper.AdeptPosition converts the cell into the FloatPoint target.
            MoveToPosition(Helper.AdeptPosition(point), movementCharacter);
        }

        public void MoveToPosition(int coordinateX, int coordinateY)
        {
            MoveToPosition(new Point(coordinateX, coordinateY), MovementCharacterEnum.Classic);
        }

        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.Classic)
        {
            _destination = point;
            IsAtMoving = true;
            _moveToPositionFlag = true;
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
                // Fixed world-unit step per call, independent of Speed and Time.deltaTime: a
                // one-cell move of 3 units takes 100 calls.
                float deltaPosition = 0.03f;
                // Cells map to world units by a factor of 3, with z held at FixedZPosition.
                var destination = new Vector3(_destination.X * 3, _destination.Y * 3, BaseObject.FixedZPosition);
                BaseObject.transform.position = Vector3.MoveTowards(BaseObject.transform.position, destination, deltaPosition);

                if (CheckPositioning(_destination))
                {
                    // Only CoordinatesFloat is updated; the integer Coordinates are left as they
                    // were.
                    BaseObject.CoordinatesFloat = _destination;
                    StopMove();
                }
            }
        }

        private void StopMove()
        {
            _moveToPositionFlag = false;
            IsAtMoving = false;
            BaseObject.OnChanged("Move To Position End");
        }

        private bool CheckPositioning(FloatPoint destination)
        {
            // Unity's Vector3 equality tolerates tiny float differences, and MoveTowards lands
            // exactly on the target once within one step, so this passes on the arriving call.
            if (BaseObject.transform.position == new Vector3(destination.X * 3, destination.Y * 3, BaseObject.FixedZPosition)) { return true; }

            return false;
        }

        #region private data

        private FloatPoint _destination;

        private bool _moveToPositionFlag;

        #endregion
    }
}
