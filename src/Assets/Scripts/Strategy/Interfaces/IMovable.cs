/*
 * Declares movement for a grid object. It moves to an integer or FloatPoint position under a
 * MovementCharacterEnum mode, or follows its own integer or float track list from a start position
 * toward TrackDestination. It also scales down or up and has a CustomUpdate step, and its flags
 * report which motion is running.
 */
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Interfaces
{
    public interface IMovable
    {
        /// <summary>
        /// The mode defaults to AutoSearchAtBottomMove when omitted; the two-int overload takes no
        /// mode.
        /// </summary>
        void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove);

        void MoveToPosition(int coordinateX, int coordinateY);

        void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove);

        MovementCharacterEnum MovementCharacter { get; set; }

        void MoveByOwnTrackList();
        void MoveByOwnTrackListFloat();

        void CustomUpdate();

        bool IsAtMoving { get; }
        bool IsAtScaleDown { get; }
        bool IsAtScaleGrow { get; }
        bool IsAtOwnTrackList { get; }
        bool IsAtOwnTrackListFloat { get; }
        BaseGameObject BaseObject { get; set; }
        List<Point> OwnTrackList { get; set; }
        Point StartPosition { get; set; }
        List<FloatPoint> OwnTrackListFloat { get; set; }
        FloatPoint StartPositionFloat { get; set; }

        Point TrackDestination { get; set; }

        void ScaleDown();

        void ScaleGrow();
        
    }
}
