/*
 * Dragonling piece that idles in a sad loop. When damaged it plays a happy clip, flies to the
 * target bar on LostDragonlings levels, hides, and is then removed through ShowScoresAndDestroy.
 * Awake flags it as a tracked obstacle that may jump and starts the sad clip from a random offset;
 * Initialize takes no data. The damage timings are fixed: 1 s of happy animation, then a 0.8 s
 * jump matched by a 0.8 s wait.
 */
using System.Collections;
using Assets.Scripts.Configuration;
using Assets.Scripts.Effects;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    internal class MotherDragonling : BaseGameObject
    {
        #region Constants

        public const string AnimationSad = "Idle_sad";
        public const string AnimationHappy = "Happy";

        #endregion

        #region Static Fields

        private Animation _dragonlingAnimation;

        #endregion

        private float _fixedZPosition = -2f;

        /// <summary>
        /// Auto-property, so setting it only stores the value and never moves the transform; Awake
        /// copies _fixedZPosition into it.
        /// </summary>
        public override float FixedZPosition { get; set; }

        /// <summary>
        /// Visibility switches only the first skinned mesh renderer found among the children.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
                var skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
                skinnedMeshRenderer.enabled = _Visible;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            FixedZPosition = _fixedZPosition;
            FlagJumpToTargetBar = true;
            IsTracked = true;
            IsObstacle = true;
            _dragonlingAnimation = GetComponentInChildren<Animation>();
            PlayAnimation(AnimationSad);
        }

        private void PlayAnimation(string animationName)
        {
            // Only the sad clip gets a random start, and only when its time is 0; the happy clip
            // cross-fades from wherever it is.
            if (animationName == AnimationSad && _dragonlingAnimation[animationName].time == 0)
            {
                _dragonlingAnimation[animationName].time = GetIdleAnimationStartTime();
            }

            _dragonlingAnimation.CrossFade(animationName);
        }

        public override void Initialize(object info)
        {
        }


        protected override void TuneEffect()
        {
            if (MoveEffectsInstance == null)
            {
                MoveEffectsInstance = new GameObject("DragonlingMoveEffects").AddComponent<DragonlingMoveEffects>();
                MoveEffectsInstance.CurrentObject = this;
                Changed += MoveEffectsInstance.DoWhenObjectStopped;
                Changed += MoveEffectsInstance.DoWhenObjectStartFall;
                MoveEffectsInstance.Changed += (sender, args) =>
                {
                    OnChanged("Stop Effect At Gem Event");
                };
            }
        }

        /// <summary>
        /// Announces damage and hands the rest to the coroutine, which hides the piece 1.8 s later
        /// and then runs ShowScoresAndDestroy.
        /// </summary>
        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            StartCoroutine(WaitReleaseAnimationAndDamage());
        }

        private IEnumerator WaitReleaseAnimationAndDamage()
        {
            PlayAnimation(AnimationHappy);
            yield return new WaitForSeconds(1f);
            PlayJumpToTargetBarEffect(0.8f);
            // The wait equals the jump time passed above, so the piece is hidden just as the move
            // ends.
            yield return new WaitForSeconds(0.8f);

            Visible = false;
            StartCoroutine(ShowScoresAndDestroy());
        }

        public override void PlayJumpToTargetBarEffect(float time = 1)
        {
            if (FlagJumpToTargetBar)
            {
                // The jump only happens on LostDragonlings levels; on other levels the dragonling
                // stays in place while it is hidden and removed.
                var levelType = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelType;
                if (levelType == LevelTargetEnum.LostDragonlings)
                {
                    base.PlayJumpToTargetBarEffect();
                    iTween.MoveTo(gameObject, iTween.Hash(
                        "x", TargetBarPosition.x,
                        "y", TargetBarPosition.y,
                        "z", TargetBarPosition.z,
                        "time", time,
                        "easetype", iTween.EaseType.easeInOutQuad));
                    iTween.ScaleTo(gameObject, iTween.Hash(
                        "x", 0.5f,
                        "y", 0.5f,
                        "time", time,
                        "easetype", iTween.EaseType.easeInCubic));
                }
            }
        }


        /// <summary>
        /// Picks one of three fixed start times at random for the sad clip.
        /// </summary>
        private float GetIdleAnimationStartTime()
        {
            var idleAnimationStartFrames = new[]
            { 0.000f, 3.025f, 7.017f };

            return idleAnimationStartFrames[UnityEngine.Random.Range(
                                                        0, 
                                                        idleAnimationStartFrames.Length)];
        }
    }
}
