/*
 * Gem piece on the board. It keeps itself at a fixed depth and attaches a move-effects helper
 * whose own events come back out through the gem's Changed event. It plays select, deselect, shake
 * and destroy clips from its Animation component. Damage raises a start notification, runs
 * PlayDestroyEffects and then the inherited ShowScoresAndDestroy coroutine. When the level target
 * is already reached, the destroy clip and particles are skipped and the gem is simply hidden.
 * Awake has to run before the effect methods, because it caches the particle system and Animation
 * they use.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Effects;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class Gem : BaseGameObject
    {
        /// <summary>
        /// Clip names looked up by name on the Animation component cached in Awake; each
        /// Play*Effect method plays one of them.
        /// </summary>
        private const string _selectAnimationName = "GemRed_select";
        private const string _unselectAnimationName = "GemRed_deselect";
        private const string _destroyAnimationName = "GemRed_destroy";
        private const string _shakeAnimationName = "GemRed_shake";

        /// <summary>
        /// First ParticleSystem found among the children in Awake; it may be null, so
        /// PlayDestroyEffects checks it before playing.
        /// </summary>
        private ParticleSystem _destroyEffect;
        private float _fixedZPosition = -2f;
        #region Public Methods And Operators

        public override float FixedZPosition
        {
            get
            {
                return _fixedZPosition;
            }
            set
            {
                // Differences of 0.1 or less are ignored, so near-equal depths do not rewrite the
                // transform; e.g. going from -2 to -2.05 keeps -2. Only z is replaced; x and y
                // stay where they are.
                if (Mathf.Abs(_fixedZPosition - value) > 0.1f)
                {
                    _fixedZPosition = value;
                    var oldPosition = transform.position;
                    transform.position = new Vector3(oldPosition.x, oldPosition.y, _fixedZPosition);
                }
            }
        }

        protected override void TuneEffect()
        {
            // The helper is built only once per gem, so repeated calls do not subscribe its
            // handlers a second time.
            if (MoveEffectsInstance == null)
            {
                MoveEffectsInstance = new GameObject("ColorableGemMoveEffects").AddComponent<ColorableGemMoveEffects>();
                MoveEffectsInstance.CurrentObject = this;
                // Both helper handlers receive every Changed notification from this gem; the
                // helper's own Changed is re-raised below with a fixed message so listeners on the
                // gem hear when the effect stops.
                Changed += MoveEffectsInstance.DoWhenObjectStopped;
                Changed += MoveEffectsInstance.DoWhenObjectStartFall;
                MoveEffectsInstance.Changed += (sender, args) =>
                {
                    OnChanged("Stop Effect At Gem Event");
                };
            }
        }

        public override void DamageObject()
        {
            // Damage start is announced before the effects and the destroy coroutine begin;
            // removal then finishes asynchronously inside ShowScoresAndDestroy.
            OnChanged("Game Object Damage processing started");
            PlayDestroyEffects();
            StartCoroutine(ShowScoresAndDestroy());
        }



        public void PlayDestroyEffects()
        {
            // The jump lasts exactly as long as the destroy clip, so the move to the target bar
            // and the destroy animation end together. This call runs whether or not the level
            // target is reached.
            PlayJumpToTargetBarEffect(_animation.GetClip(_destroyAnimationName).length);

            // Once the level target is reached, the gem is hidden instead of playing particles and
            // the destroy clip.
            if (!CellSuperVisor.CellSuperVisor.Instance.LevelTarget.IsTargetReached())
            {
                if (_destroyEffect != null)
                {
                    _destroyEffect.Play();
                }

                if (_animation != null)
                {
                    _animation.Play(_destroyAnimationName);
                }
            }
            else
            {
                Visible = false;
            }
        }

        public override void PlayJumpToTargetBarEffect(float time = 1)
        {
            // The move only happens when jumping is flagged and the current target is a collect
            // target that counts this gem's ObjectType; in every other case nothing moves.
            if (FlagJumpToTargetBar)
            {
                var cellSuperVisor = CellSuperVisor.CellSuperVisor.Instance;
                var levelTarget = cellSuperVisor.LevelTarget as CollectLevelTarget;
                if (levelTarget != null && levelTarget.IsCollectItemsContainsKey(ObjectType))
                {
                    // The base call gets no time argument, so it uses its own default; only the
                    // iTween move below uses the caller's time.
                    base.PlayJumpToTargetBarEffect();
                    iTween.MoveTo(gameObject, iTween.Hash(
                        "x", TargetBarPosition.x,
                        "y", TargetBarPosition.y,
                        "z", TargetBarPosition.z,
                        "time", time,
                        "easetype", iTween.EaseType.easeInOutQuad));
                }
            }
        }

        public void PlaySelectedEffect()
        {
            if (_animation != null)
            {
                _animation.Play(_selectAnimationName);
            }
        }

        public void PlayShakeEffect()
        {
            // Shaking is suppressed while isHint is set.
            if (_animation != null && !isHint)
            {
                _animation.Play(_shakeAnimationName);
            }
        }

        private void OnSelectedAnimationDone()
        {
            _animation.Stop(_selectAnimationName);
        }

        public void PlayUnselectedEffect()
        {
            if (_animation != null)
            {
                _animation.Play(_unselectAnimationName);
            }
        }

        #endregion

        /// <summary>
        /// Marks the gem as tracked, not an obstacle and not speed-increasing, then caches the
        /// child particle system and the Animation component that the effect methods rely on.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            FixedZPosition = _fixedZPosition;
            IsTracked = true;
            IsObstacle = false;
            IsIncreaseSpeed = false;

            _destroyEffect = GetComponentInChildren<ParticleSystem>();

            _animation = GetComponent<Animation>();
        }
    }
}
