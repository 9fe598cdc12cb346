/*
 * Defines a collectible power-up piece that is tracked, is not an obstacle and sits at z = -2. On
 * first tuning it attaches a movement-effect component chosen by its object type and wires events
 * both ways. The piece's Changed event feeds the effect's stop and fall handlers, and the effect's
 * own Changed event is raised again by the piece as "Stop Effect At Gem Event". Damage raises the
 * started event, hides every mesh and hands off to the base ShowScoresAndDestroy coroutine.
 */
using Assets.Scripts.Effects;
using Assets.Scripts.Game;
using Assets.Scripts.GameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

using ObjectType = Assets.Scripts.Shared.ObjectTypeEnum;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class PowerUp : BaseGameObject
    {
        private float _fixedZPosition = -2f;

        protected override void Awake()
        {
            base.Awake();

            FixedZPosition = _fixedZPosition;
            IsTracked = true;
            IsObstacle = false;
            IsIncreaseSpeed = false;
        }

        protected override void TuneEffect()
        {
            // Returns early so repeated tuning never creates a second effect object or subscribes
            // the handlers twice.
            if (MoveEffectsInstance != null)
            {
                return;
            }

            // Arrow power-ups reuse GemMoveEffects; any other type leaves MoveEffectsInstance null
            // and reaches the error log below.
            switch (ObjectType)
            {
                case ObjectType.PowerUpArrow:
                    MoveEffectsInstance = new GameObject("GemMoveEffects").AddComponent<GemMoveEffects>();
                    break;
                case ObjectType.PowerUpBomb:
                    MoveEffectsInstance = new GameObject("BombMoveEffects").AddComponent<BombMoveEffects>();
                    break;
                case ObjectType.PowerUpPrism:
                    MoveEffectsInstance = new GameObject("PrismMoveEffects").AddComponent<PrismMoveEffects>();
                    break;
            }
            

            if (MoveEffectsInstance != null)
            {
                MoveEffectsInstance.CurrentObject = this;

                Changed += MoveEffectsInstance.DoWhenObjectStopped;
                Changed += MoveEffectsInstance.DoWhenObjectStartFall;
                MoveEffectsInstance.Changed += (sender, args) =>
                                               {
                                                   OnChanged("Stop Effect At Gem Event");
                                               };
            }
            else
            {
                DebugLogger.LogError("IEffect implementation class is not setted");
            }
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");

            Visible = false;

            StartCoroutine(ShowScoresAndDestroy());
        }

        public override float FixedZPosition
        {
            get { return _fixedZPosition; }
            // Moves the transform only when the new depth differs by more than 0.1: going from -2
            // to -2.05 is ignored, while -2 to -3 sets z to -3 and keeps x and y.
            set
            {
                if (Mathf.Abs(_fixedZPosition - value) > 0.1f)
                {
                    _fixedZPosition = value;
                    
                    var oldPos = transform.position;
                   transform.position = new Vector3(oldPos.x, oldPos.y, _fixedZPosition);
                }
            }
        }

        public override bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;

                // GetComponentsInChildren also returns a renderer on this object itself, so the
                // root mesh and every child mesh are switched together.
                var meshes = GetComponentsInChildren<MeshRenderer>();
                foreach (var mesh in meshes)
                {
                    mesh.enabled = value;
                }
            }
        }
    }
}
