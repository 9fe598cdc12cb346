/*
 * Shows a power-up hint view over a game object. Setting HintType first calls Destroy on any
 * current view. Unless the new type is Undefined, it then instantiates a fresh view from the pool
 * manager's prefab and initializes it with the type. The view is placed at the object's x and y
 * while keeping the prefab's own z.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GameObjects.PowerUpsHints;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;
using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.Strategy.Classes.PowerUpHint
{
    class PowerUpHint : IPowerUpHint
    {
        ObjectTypeEnum _hintType;
        PowerUpHintView _hintView;
        BaseGameObject _baseObject;

        public PowerUpHint( BaseGameObject baseGameObject)
        {
            _baseObject = baseGameObject;
            _hintType = ObjectTypeEnum.Undefined;
        }

        public ObjectTypeEnum HintType { 
            get
            {
                return _hintType;
            }
            set
            {
                _hintType = value;
                UpdatePowerUpHint();
            }
        }

        void UpdatePowerUpHint()
        {
            // Runs before anything new is created, so changing the type never starts by stacking a
            // second view on the old one; for Undefined the method stops right after this call.
            Destroy();
            if (_hintType == ObjectTypeEnum.Undefined)
            {
                return;
            }

            _hintView = Object.Instantiate(PoolManager.Instance.PowerUpHintObject);
            _hintView.Initialize(_hintType);
            _hintView.transform.position = new Vector3(_baseObject.transform.position.x,
                                                        _baseObject.transform.position.y, 
                                                        _hintView.transform.position.z);
        }

        public void Destroy()
        {
            if ( _hintView == null )
            {
                return;
            }

            _hintView.Destroy();
        }
    }
}
