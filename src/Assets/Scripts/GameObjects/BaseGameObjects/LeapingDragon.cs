/*
 * A dragon obstacle with a gem counter, plus the data used to set it up. LeapingDragonInfo carries
 * the values Initialize copies onto the dragon. These are color, which picks a texture from an
 * asset bundle, obstacle type, switch-place type, relocation turns and gems left; the relocation
 * turns also reset CurrentTurnsBeforeRelocation. The dragon loops an idle clip from a random start
 * time and cross-fades to move or hit clips, and a coroutine returns it to idle once the clip
 * length has passed. DamageObject either plays a hit while gems remain or runs a destruction
 * sequence: hide the counter, play the death clip and effect, hide the model, then call
 * ShowScoresAndDestroy.
 */
using System;
using System.Collections;
using System.Globalization;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.Configuration;
using Assets.Scripts.Effects;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    #region Using Directives



    #endregion

    /// <summary>
    /// Plain data holder passed as the object argument of LeapingDragon.Initialize; nothing in it
    /// is validated.
    /// </summary>
    public class LeapingDragonInfo
    {
        public LeapingDragonInfo(int gemsLeft, int turnsForRelocation,
            SwitchPlaceType switchPlaceType,
            ObjectTypeEnum createObstacleType, ColorEnum color)
        {
            GemsLeft = gemsLeft;
            TurnsForRelocation = turnsForRelocation;
            SwitchPlaceType = switchPlaceType;
            CreateObstacleType = createObstacleType;
            Color = color;
        }

        public int TurnsForRelocation { get; set; }

        public int GemsLeft { get; set; }

        public SwitchPlaceType SwitchPlaceType { get; set; }

        public ObjectTypeEnum CreateObstacleType;

        public ColorEnum Color;
    }

    internal class LeapingDragon : BaseGameObject, IDynamicCounter
    {
        #region Constants

        public const string IdleAnimation = "Idle";
        public const string DamageAnimation = "Hit";
        public const string DestroyAnimation = "Death";
        public const string MoveAnimation = "Move";

        #endregion

        #region Static Fields

        /// <summary>
        /// Animation found among the children in Awake; the idle, move, hit and death clips are all
        /// looked up on it by name.
        /// </summary>
        private Animation _animations;

        /// <summary>
        /// Awake finds the counter label and sprite under children named gems_label and
        /// gems_sprite, so GemsLeft and UpdateCounterView need both children to exist.
        /// </summary>
        private UILabel _gemsLabel;

        private int _gemsLeft;

        public ObjectTypeEnum CreateObstacleType;

        public SwitchPlaceType SwithPlaceType;

        /// <summary>
        /// Copied from the info; Initialize also resets CurrentTurnsBeforeRelocation to it, and
        /// this class changes neither field afterwards.
        /// </summary>
        public int TurnsForRelocation;

        public int CurrentTurnsBeforeRelocation;
        private UISprite _gemsSprite;
        private float _fixedZPosition = -2f;

        #endregion

        #region Public Properties

        public ColorEnum Color { get; set; }

        public int GemsLeft
        {
            get
            {
                return _gemsLeft;
            }
            set
            {
                // The setter writes the number to the label with invariant digits, so it needs
                // Awake to have found the label first. It does not switch between label and
                // sprite; UpdateCounterView does that.
                _gemsLeft = value;
                _gemsLabel.text = _gemsLeft.ToString(NumberFormatInfo.InvariantInfo);
            }
        }

        #endregion

        public override float FixedZPosition
        {
            get
            {
                return _fixedZPosition;
            }
            set
            {
                if (Mathf.Abs(_fixedZPosition - value) > 0.1f)
                {
                    _fixedZPosition = value;
                    var oldPosition = transform.position;
                    transform.position = new Vector3(oldPosition.x, oldPosition.y, _fixedZPosition);
                }
            }
        }

        /// <summary>
        /// Hiding switches only the first skinned mesh renderer and the first UILabel found among
        /// the children; the gems sprite is left untouched here.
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

                var meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
                meshRenderer.enabled = value;

                var label = GetComponentInChildren<UILabel>();
                label.enabled = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _gemsLabel = transform.FindChild("gems_label").gameObject.GetComponent<UILabel>();
            _gemsSprite = transform.FindChild("gems_sprite").gameObject.GetComponent<UISprite>();

            _animations = GetComponentInChildren<Animation>();
            // Only the idle clip is forced to loop, so the dragon keeps idling between the other
            // clips.
            _animations[IdleAnimation].wrapMode = WrapMode.Loop;
            FlagJumpToTargetBar = true;
            IsObstacle = true;
            IsTracked = true;
        }

        /// <summary>
        /// info must be a LeapingDragonInfo; with any other type the cast gives null and the first
        /// property read throws. Color is applied first, and the relocation countdown starts full.
        /// </summary>
        public override void Initialize(object info)
        {
            var leapingDragonInfo = info as LeapingDragonInfo;
            Color = leapingDragonInfo.Color;
            UpdateColor(Color);
            CreateObstacleType = leapingDragonInfo.CreateObstacleType;
            SwithPlaceType = leapingDragonInfo.SwitchPlaceType;
            TurnsForRelocation = leapingDragonInfo.TurnsForRelocation;
            GemsLeft = leapingDragonInfo.GemsLeft;

            CurrentTurnsBeforeRelocation = TurnsForRelocation;

            StartIdleAnimation();
        }

        /// <summary>
        /// The texture name comes from Strings for the given color and is loaded from the asset
        /// bundle. Without a skinned mesh renderer the color is stored but not shown.
        /// </summary>
        private void UpdateColor(ColorEnum color)
        {
            var meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            if (meshRenderer != null)
            {
                var texture = UnitySingleton<AssetBundleLoader>.Instance.LoadFromBundle<Texture>(Strings.GetLeapingDragonTextureNames(color));
                meshRenderer.material.mainTexture = texture;
            }
        }

        private void StartIdleAnimation()
        {
            // A time of 0 is taken as a clip that has not started, so it jumps to a random start
            // point; a clip already running keeps its time. The cross-fade into idle takes 1
            // second.
            if (_animations[IdleAnimation].time == 0)
            {
                _animations[IdleAnimation].time = GetIdleAnimationStartTime();
            }

            _animations.CrossFade(IdleAnimation, 1f);
        }

        private IEnumerator StartIdleAnimation(float delay)
        {
            // Starts Idle animation after a delay
            // f.e.: delayed call after Hit - Idle.
            yield return new WaitForSeconds(delay);

            if (_animations.isPlaying == false)
            {
                StartIdleAnimation();
            }
        }

        public void StartMoveAnimation()
        {
            _animations.CrossFade(MoveAnimation);
            // The delay equals the move clip length, so idle resumes only once the move has had
            // time to finish.
            StartCoroutine(StartIdleAnimation(_animations.GetClip(MoveAnimation).length));
        }

        private void StartDamageAnimation()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(this, false);
            _animations.CrossFade(DamageAnimation);
            StartCoroutine(StartIdleAnimation(_animations.GetClip(DamageAnimation).length));

            // Each hit makes a fresh copy of the pooled damage effect. The copy is parented to the
            // dragon, placed 3 units lower in z than the dragon and destroyed after 1.2 seconds.
            var damageEffect = Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDragonDamage)) as GameObject;
            damageEffect.transform.parent = transform;
            damageEffect.transform.position = transform.position;
            damageEffect.transform.position -= new Vector3(0f, 0f, 3f);
            StartCoroutine(DestroyDamageEffect(damageEffect));

            OnChanged("Game Object Damage processing completed");
        }

        private IEnumerator DestroyDamageEffect(GameObject hitEffect)
        {
            yield return new WaitForSeconds(1.2f);
            DestroyObject(hitEffect);
        }

        /// <summary>
        /// The dragon is marked Destroying and its text is cleared before the death clip starts.
        /// </summary>
        private void StartDestroyAnimation()
        {
            State = GameObjectState.Destroying;
            Text = string.Empty;

            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(this, true);

            _animations.CrossFade(DestroyAnimation);
            var destroyEffect = Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDragonDestroy)) as GameObject;
            destroyEffect.transform.parent = transform;
            destroyEffect.transform.position = transform.position;
            // The destroy effect sits 0.6 lower in y and 3 lower in z than the dragon.
            destroyEffect.transform.position -= new Vector3(0f, 0.6f, 3f);
            // The value passed is the clip length plus 0.3 s, and DestroyDragon waits 0.3 s and
            // then the rest. For a 1.5 s death clip, 1.8 is passed and the model is hidden 1.8 s
            // after the cross-fade begins.
            StartCoroutine(DestroyDragon(_animations.GetClip(DestroyAnimation).length + 0.3f, destroyEffect));
        }

        private IEnumerator DestroyDragon(float destroyAnimationTime, GameObject destroyEffect)
        {
            yield return new WaitForSeconds(0.3f);

            PlayJumpToTargetBarEffect(_animations.GetClip(DestroyAnimation).length);

            yield return new WaitForSeconds(destroyAnimationTime - 0.3f);

            Visible = false;

            // The coroutine yields on ShowScoresAndDestroy, so the effect object is destroyed only
            // after that finishes.
            yield return StartCoroutine(ShowScoresAndDestroy());
            DestroyObject(destroyEffect);
        }

        public override void PlayJumpToTargetBarEffect(float time = 1)
        {
            if (FlagJumpToTargetBar && CanPlayJumpAnimation())
            {
                base.PlayJumpToTargetBarEffect();
                iTween.MoveTo(gameObject, iTween.Hash(
                    "x", TargetBarPosition.x,
                    "y", TargetBarPosition.y,
                    "z", TargetBarPosition.z,
                    "time", time,
                    "easetype", iTween.EaseType.easeInOutQuad));
                // Shrinks x and y to half over the same time as the move; the z scale is left as
                // is.
                iTween.ScaleTo(gameObject, iTween.Hash(
                    "x", 0.5f,
                    "y", 0.5f,
                    "time", time,
                    "easetype", iTween.EaseType.easeInCubic));
            }
        }

        private bool CanPlayJumpAnimation()
        {
            return false;
        }

        /// <summary>
        /// Builds the DragonMoveEffects helper once. Both of its handlers listen to this dragon's
        /// Changed event, and the helper's own Changed is re-raised here.
        /// </summary>
        protected override void TuneEffect()
        {
            if (MoveEffectsInstance == null)
            {
                MoveEffectsInstance = new GameObject("DragonMoveEffects").AddComponent<DragonMoveEffects>();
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
        /// Picks one of five fixed start times at random; the int overload of Random.Range excludes
        /// the upper bound, so the index is 0 to 4.
        /// </summary>
        private float GetIdleAnimationStartTime()
        {
          var idleAnimationStartFrames = new[]
          { 1.000f, 42.000f, 123.000f, 215.000f, 256.000f };

          return idleAnimationStartFrames[UnityEngine.Random.Range(0, idleAnimationStartFrames.Length)];
        }

        #region Public Methods And Operators

        #region Public Methods And Operators

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");

            // Zero or fewer gems left means this hit destroys the dragon. After Initialize, this
            // class itself never lowers GemsLeft.
            if (GemsLeft <= 0)
            {
                // The current sound is stopped and a sound keyed by the Prisoner type is played;
                // the death sequence then plays its own damage sound as well.
                UnitySingleton<AudioManager>.Instance.StopPlayingSound();
                UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.Prisoner, null);
                // The counter label and sprite are both hidden before the death sequence.
                _gemsLabel.enabled = false;
                _gemsSprite.enabled = false;
                StartDestroyAnimation();
            }
            else
            {
                StartDamageAnimation();
                OnChanged("Game Object Damage processing completed");
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Redraws the counter from an outside value without changing GemsLeft. At 1 or more the
        /// label shows; below 1 the sprite shows instead, e.g. 0 hides the label and shows the
        /// sprite.
        /// </summary>
        public void UpdateCounterView(int value)
        {
            _gemsLabel.text = value.ToString(NumberFormatInfo.InvariantInfo);
            _gemsLabel.enabled = value >= 1;
            _gemsSprite.enabled = value < 1;
        }
    }
}
