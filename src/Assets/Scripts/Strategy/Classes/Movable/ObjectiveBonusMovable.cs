/*
 * Glides an objective-bonus object toward a target while fading its UIPanel, as an IMovable whose
 * track-list and scaling members do nothing. Both integer overloads end in the FloatPoint
 * overload, which only stores the target and raises "Start Move Game Object". The motion itself
 * happens in later CustomUpdate calls, and arrival sets CoordinatesFloat and raises "Move To
 * Position End".
 */
using UnityEngine;

using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

using System.Collections.Generic;

namespace Assets.Scripts.Strategy.Classes.Movable
{
    internal class ObjectiveBonusMovable : IMovable
    {
        #region .ctor

        public ObjectiveBonusMovable(BaseGameObject baseObject)
        {
            BaseObject = baseObject;
            // Fetched once here; UpdateMoveToPosition lowers this panel's alpha on every step of a
            // move.
            _objectPanel = baseObject.GetComponent<UIPanel>();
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

        /// <summary>
        /// Helper.AdeptPosition turns the cell into the FloatPoint that the float overload expects.
        /// </summary>
        public void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.Classic) { MoveToPosition(Helper.AdeptPosition(point), movementCharacter); }

        public void MoveToPosition(int coordinateX, int coordinateY) { MoveToPosition(new Point(coordinateX, coordinateY), MovementCharacterEnum.Classic); }

        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.Classic)
        {
            _destination = point;
            IsAtMoving = true;
            _moveToPositionFlag = true;
            BaseObject.OnChanged("Start Move Game Object");
        }

        public void CustomUpdate() { UpdateMoveToPosition(); }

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
                // Fixed step in world units per call, not scaled by Time.deltaTime or Speed, so
                // the pace follows how often CustomUpdate runs: a one-cell move of 3 units takes
                // 60 calls.
                float deltaPosition = 0.05f;

                // Alpha drops 0.01 per call, so that 60-call move lowers it by 0.6.
                _objectPanel.alpha -= 0.01f;
                // Cell coordinates are scaled by 3 to world units, and z stays at the object's
                // FixedZPosition.
                var destination = new Vector3(_destination.X * 3, _destination.Y * 3, BaseObject.FixedZPosition);
                BaseObject.transform.position = Vector3.MoveTowards(BaseObject.transform.position, destination, deltaPosition);

                if (CheckPositioning(_destination))
                {
                    // Only CoordinatesFloat is written; the integer Coordinates are left as they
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
            // Unity's Vector3 equality tolerates tiny float differences, and MoveTowards returns
            // the target exactly once it is within one step, so this turns true on the arriving
            // call.
            if (BaseObject.transform.position == new Vector3(destination.X * 3, destination.Y * 3, BaseObject.FixedZPosition)) { return true; }

            return false;
        }

        #region private data

        private FloatPoint _destination;

        private bool _moveToPositionFlag;

        private UIPanel _objectPanel;

        #endregion
    }
}
