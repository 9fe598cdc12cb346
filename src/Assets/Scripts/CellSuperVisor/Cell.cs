/*
 * Represents one grid cell that holds at most one game object, keeps a coarse state for it, and
 * turns the object's change events into updates of that state. Objects enter through
 * SetGamePlayObject, which subscribes to the object's Changed event. They leave through
 * DestroyGamePlayObject, RemoveGamePlayObject or the object's own destroyed event, and each of
 * these unsubscribes. The state comes from Helper.GetCellState on placement and after moves. It is
 * set to Busy while damage or centering runs and to Empty once the object is gone. CellUpdate runs
 * the object's per-frame update only while it moves or scales.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.CellSuperVisor
{
    public class Cell
    {
        private readonly Point _position;
        /// <summary>
        /// Only this class writes the state: on placement, in the event handler, on damage,
        /// destroy, remove and Centralize.
        /// </summary>
        private CellStateEnum _state;
        private BaseGameObject _gamePlayObject;
        private int _kickCounter;
        /// <summary>
        /// Set to true by the movement-end and jump events.
        /// </summary>
        private bool _isPreviousMove;
        /// <summary>
        /// Holds the objects that this cell removes when its object is destroyed.
        /// </summary>
        private readonly IObjectStorage<BaseGameObject> _objectStorage;

        public Cell(IObjectStorage<BaseGameObject> objectStorage, Point position)
        {
            // Starts unlocked; the cell never changes this flag itself, so callers own it.
            IsLocked = false;
            _position = position;
            _objectStorage = objectStorage;
        }

        /// <summary>
        /// Unlike SetGamePlayObject, this stores the object without subscribing to its Changed
        /// event and leaves _state at its default value.
        /// </summary>
        public Cell(IObjectStorage<BaseGameObject> objectStorage, Point position, BaseGameObject baseGameObject) : this(objectStorage, position)
        {
            _gamePlayObject = baseGameObject;
        }

        public Point Position
        {
            get
            {
                return _position;
            }
        }

        public bool IsAtMoving
        {
            get
            {
                return _gamePlayObject != null && _gamePlayObject.IsAtMoving;
            }
        }

        public bool IsAtScaleDown
        {
            get
            {
                return _gamePlayObject != null && _gamePlayObject.IsAtScaleDown;
            }
        }

        public bool IsAtScaleGrow
        {
            get
            {
                return _gamePlayObject != null && _gamePlayObject.IsAtScaleGrow;
            }
        }

        public CellStateEnum State
        {
            get
            {
                return _state;
            }
        }

        public ObjectTypeEnum ObjectType
        {
            get
            {
                if (_gamePlayObject == null) return ObjectTypeEnum.Undefined;
                return _gamePlayObject.ObjectType;
            }
        }

        public ObjectGroupEnum ObjectGroupType
        {
            get
            {
                if (_gamePlayObject == null)
                    return ObjectGroupEnum.Undefined;
                else
                    return _gamePlayObject.ObjectGroup;
            }
        }

        public BaseGameObject GamePlayObject
        {
            get
            {
                return _gamePlayObject;
            }
        }

        public bool IsLocked
        {
            get;
            set;
        }

        public ColorEnum Color
        {
            // The Unity object's implicit bool test returns Undefined when no object is held.
            get { return _gamePlayObject ? _gamePlayObject.Color : ColorEnum.Undefined; }
        }

        public int Score
        {
            get { return _gamePlayObject ? _gamePlayObject.Score : 0; }
        }

        public void SetGamePlayObject(BaseGameObject gamePlayObject)
        {
            // Null is logged but still accepted: it empties the cell, and the state comes from
            // GetCellState(null).
            if (gamePlayObject == null)
            {
                DebugLogger.LogError("Game Object is NULL");
            }

            // The old occupant is unsubscribed before it is destroyed, so any event it raises
            // while dying no longer reaches this cell; it is not removed from _objectStorage here.
            if (_gamePlayObject != null)
            {
                DebugLogger.Log("Object exists in Cell");
                _gamePlayObject.Changed -= GamePlayObjectOnChanged;
                _gamePlayObject.DestroyObject();
                _gamePlayObject = null;
            }

            // The state is computed from the incoming object before the field is replaced.
            _state = Helper.GetCellState(gamePlayObject);

            _gamePlayObject = gamePlayObject;

            if (_gamePlayObject != null)
            {
                _gamePlayObject.Changed += GamePlayObjectOnChanged;
            }

        }

        public bool IsPreviousMove
        {
            get
            {
                return _isPreviousMove;
            }
        }

        private void GamePlayObjectOnChanged(object sender, EventArgsSimple eventArgsSimple)
        {
            var info = eventArgsSimple.Info;
            // Events are told apart by their Info text, which must match exactly the text the
            // object raises.
            if (info == "Move To Position End")
            {
                _isPreviousMove = true;
                _state = Helper.GetCellState((BaseGameObject)sender);
                ShowFallEffect();
                return;
            }

            if (info == "Jump Before Falling")
            {
                _isPreviousMove = true;
                _state = Helper.GetCellState((BaseGameObject)sender);
                ShowJumpEffect();
                return;
            }

            // The object re-raises a collected event before it is unsubscribed, so its other
            // listeners still receive it. Then the object leaves storage and the cell becomes
            // Empty.
            if (info == "Game Object Destroyed Event")
            {
                _gamePlayObject.OnChanged("Game Object collected Event");
                _gamePlayObject.Changed -= GamePlayObjectOnChanged;
                _objectStorage.RemoveGameObject(_gamePlayObject);
                _gamePlayObject = null;
                _state = CellStateEnum.Empty;
            }

            if (info == "Game Object Damage processing completed")
            {
                // This ends the Busy state set by DamageGamePlayObject by recomputing it from
                // whatever object the cell still holds.
                _state = Helper.GetCellState(GamePlayObject);
            }
        }

        public void DamageGamePlayObject()
        {
            if (_gamePlayObject == null)
            {
                DebugLogger.LogWarning("Trying to Destroy object, but it is NULL");
                _state = CellStateEnum.Empty;
                return;
            }
            // The state stays Busy until the damage-completed or destroyed event arrives through
            // the handler.
            _state = CellStateEnum.Busy;
            _gamePlayObject.DamageObject();
        }

        public void DestroyGamePlayObject()
        {
            if (_gamePlayObject == null)
            {
                DebugLogger.LogWarning("Trying to Destroy object, but it is NULL");
            }
            else
            {
                // Unsubscribing first keeps the destroy from re-entering the handler; the object
                // leaves storage before it is destroyed.
                _gamePlayObject.Changed -= GamePlayObjectOnChanged;
                _objectStorage.RemoveGameObject(_gamePlayObject);
                _gamePlayObject.DestroyObject();
                _gamePlayObject = null;
            }
            _state = CellStateEnum.Empty;
        }

        /// <summary>
        /// Detaches the object without destroying it or removing it from storage; with no object
        /// held, the state is left as it is.
        /// </summary>
        public void RemoveGamePlayObject()
        {
            if (_gamePlayObject != null)
            {
                _gamePlayObject.Changed -= GamePlayObjectOnChanged;
                _gamePlayObject = null;
                _state = CellStateEnum.Empty;
            }
        }

        public void ScaleDown()
        {
            if (_gamePlayObject != null)
                _gamePlayObject.ScaleDown();
        }
        public void ScaleGrow()
        {
            if (_gamePlayObject != null)
                _gamePlayObject.ScaleGrow();
        }

        public void Centralize()
        {
            // Requires a held object, because the access throws when there is none.
            if (_gamePlayObject.Coordinates != Position)
            {
                _gamePlayObject.MoveToPosition(Position, MovementCharacterEnum.AutoSearchAtBottomMove);
                // The state stays Busy until the move-end event recomputes it.
                _state = CellStateEnum.Busy;
            }
        }

        public void CellUpdate()
        {
            if (_gamePlayObject == null) return;
            // Idle objects get no CustomUpdate from the cell.
            if (IsAtMoving || IsAtScaleDown || IsAtScaleGrow)
                _gamePlayObject.CustomUpdate();
        }

        private void ShowFallEffect()
        {
            if (_gamePlayObject != null)
            {
                _gamePlayObject.StartFallEffectIndependently();
            }
        }

        private void ShowJumpEffect()
        {
            if (_gamePlayObject != null)
            {
                _gamePlayObject.StartJumpEffectIndependently();
            }
        }

        public void SetMaterial(Texture texture)
        {
            if (_gamePlayObject == null) return;
            // Accessing .material gives this renderer its own material instance, so only this
            // object's texture changes.
            _gamePlayObject.GetComponent<Renderer>().material.mainTexture = texture;
        }
    }
}
