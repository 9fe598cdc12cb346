/*
 * Drives a slime obstacle with three texture sequences loaded from numbered PNGs: an 18-frame idle
 * sequence added in Awake, an 11-frame explosion when damaged, and a 16-frame growth sequence for
 * reproduction. Damage and reproduction both hide the slime's renderer and idle animation and play
 * their sequence on a child named Animation inside a copy of a pooled prefab. The explosion ends
 * by destroying its copy and running the base ShowScoresAndDestroy coroutine; the growth ends by
 * restoring the renderer and idle animation.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Animation;
using UnityEngine;

using ObjectType = Assets.Scripts.Shared.ObjectTypeEnum;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class Slime : BaseGameObject
    {
        private float _fixedZPosition = -2f;
        private FrameAnimation _staticAnimation;

        public Slime()
        {
        }

        public override float FixedZPosition
        {
            get { return _fixedZPosition; }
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

        protected override void Awake()
        {
            base.Awake();

            FixedZPosition = _fixedZPosition;
            IsObstacle = true;
            IsTracked = false;
            
            AddStaticAnimation();
        }
        private void AddStaticAnimation()
        {
            const string folder = "Assets/AdditionalAssets/GameObjects/Textures/Slime/Idle/Slime_{0:00}.png";

            var image = new List<Texture2D>();

            for (var i = 0; i < 18; i++)
            {
                var imageName = string.Format(folder, i + 1);

                image.Add(ResourceHelper.Load(imageName) as Texture2D);
            }
            _staticAnimation = gameObject.AddComponent<FrameAnimation>();
            // Idle is the only sequence here given true as its third argument; the explosion and
            // growth sequences pass false and finish through a Playing-to-Stopped check.
            _staticAnimation.Initialize(image, 1f / 15, true);
        }
        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");

            // The idle animation and renderer go off first, so the slime's own image is gone while
            // the explosion copy plays in its place.
            _staticAnimation.enabled = false;
            GetComponent<Renderer>().enabled = false;

            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectType, null);

            StartDestroyAnimation();
        }
        private void StartDestroyAnimation()
        {
            const string folder = "Assets/AdditionalAssets/GameObjects/Textures/Slime/Explosion/Slime_explode_{0:00}.png";

            var image = new List<Texture2D>();

            // With i + 1 and the {0:00} format the frames are Slime_explode_01 through
            // Slime_explode_11.
            for (var i = 0; i < 11; i++)
            {
                var imageName = string.Format(folder, i + 1);

                image.Add(ResourceHelper.Load(imageName) as Texture2D);
            }

            // The explosion copy is placed at the slime's position but not parented to it, unlike
            // the reproduction copy.
            var explostionEffect = UnityEngine.Object.Instantiate(PoolManager.Instance.GetInstanceByType(ObjectType.SlimeExplosion));
            var animObj = explostionEffect.transform.FindChild("Animation").gameObject;
            explostionEffect.transform.position = transform.position;
            var animation = animObj.AddComponent<FrameAnimation>();
            // Only the Playing-to-Stopped transition destroys the copy and starts
            // ShowScoresAndDestroy, so that step runs once at the end of the frames.
            animation.AnimationStateChanged += (frameAnimation, args) =>
            {
                if (args.OldState == FrameAnimationState.Playing &&
                    args.NewState == FrameAnimationState.Stopped)
                {
                    UnityEngine.Object.Destroy(explostionEffect);

                    StartCoroutine(ShowScoresAndDestroy());
                }
            };
            animation.Initialize(image, 0.05f, false);
        }

        public void StartReproductionAnimation()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundAction(ObjectType);

            // The slime's own image is hidden for the growth sequence and only restored when that
            // sequence stops.
            GetComponent<Renderer>().enabled = false;
            _staticAnimation.enabled = false;

            const string folder = "Assets/AdditionalAssets/GameObjects/Textures/Slime/Reproduction/Slime_grow_{0:00}.png";

            var image = new List<Texture2D>();

            for (var i = 0; i < 16; i++)
            {
                var imageName = string.Format(folder, i + 1);

                image.Add(ResourceHelper.Load(imageName) as Texture2D);
            }

            var explostionEffect = UnityEngine.Object.Instantiate(PoolManager.Instance.GetInstanceByType(ObjectType.SlimeReproduction));
            var animObj = explostionEffect.transform.FindChild("Animation").gameObject;
            explostionEffect.transform.position = transform.position;
            // Parenting keeps the growth effect attached to the slime while it plays.
            explostionEffect.transform.parent = transform;
            var animation = animObj.AddComponent<FrameAnimation>();
            animation.AnimationStateChanged += (frameAnimation, args) =>
            {
                if (args.OldState == FrameAnimationState.Playing &&
                    args.NewState == FrameAnimationState.Stopped)
                {
                    UnityEngine.Object.Destroy(explostionEffect);

                    GetComponent<Renderer>().enabled = true;
                    _staticAnimation.enabled = true;
                }
            };
            animation.Initialize(image, 1f / 23, false);

            // The completion event is timed on its own: it fires 0.4 seconds after this call
            // whether or not the growth frames have finished.
            StartCoroutine(WaitReproductionAnimation());
        }

        private IEnumerator WaitReproductionAnimation()
        {
            yield return new WaitForSeconds(0.4f);
            OnChanged("Slime reproduction animation completed");
        }
    }
}
