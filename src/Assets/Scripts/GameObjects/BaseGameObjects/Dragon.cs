using System.Collections;
using System.Globalization;
using Assets.Scripts.Effects;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.Effects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Start data for a dragon or a boss, copied onto the dragon by Initialize: its kind, the gems
    /// the player has to take in tracks with it to defeat it, and the damage it does to the player
    /// on each track it is not part of.
    /// </summary>
    public class DragonInfo
    {
        public DragonInfo(WorldLocationType dragonType, int gemsLeft, int playerDamage)
        {
            DragonType = dragonType;
            GemsLeft = gemsLeft;
            PlayerDamage = playerDamage;
        }

        public WorldLocationType DragonType { get; set; }

        public int GemsLeft { get; set; }

        public int PlayerDamage { get; set; }
    }

    /// <summary>
    /// Dragon (or boss) with a gem counter. Each damage plays a hit; damage at a count of zero or
    /// less plays its death and collects it.
    /// </summary>
    public class Dragon : BaseGameObject, IDynamicCounter
    {
        #region Constants

        public const string IdleAnimation = "Idle";
        public const string AttackAnimation = "Attack";
        public const string DamageAnimation = "Hit";
        public const string DestroyAnimation = "Death";

        #endregion

        #region Fields

        private Animation _animations;

        #endregion

        #region Public Properties

        public WorldLocationType DragonType { get; private set; }

        public int PlayerDamage { get; private set; }

        /// <summary>
        /// Lowered by the dragons' worker before DamageObject, which shows it.
        /// </summary>
        public int GemsLeft { get; set; }

        public override bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;

                // The mesh and the counter label go together, so a hidden dragon shows no number.
                GetComponentInChildren<SkinnedMeshRenderer>().enabled = value;
                GetComponentInChildren<UILabel>().enabled = value;
            }
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _animations = GetComponentInChildren<Animation>();
            _animations[IdleAnimation].wrapMode = WrapMode.Loop;
            IsObstacle = false;
            IsTracked = true;
        }

        public override void Initialize(object info)
        {
            // Expects a DragonInfo; any other object leaves the cast null and the next line throws.
            var dragonInfo = info as DragonInfo;
            DragonType = dragonInfo.DragonType;
            PlayerDamage = dragonInfo.PlayerDamage;
            GemsLeft = dragonInfo.GemsLeft;
            UpdateCounterView(GemsLeft);

            _animations.CrossFade(IdleAnimation);
        }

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

        #region Public Methods And Operators

        /// <summary>
        /// The dragon strikes the player: its attack clip and the flying attack effect.
        /// </summary>
        public void StartAttackAnimation()
        {
            _animations.CrossFade(AttackAnimation);
            StartCoroutine(StartIdleAnimation(_animations.GetClip(AttackAnimation).length));
            EffectsManager.PlayDragonAttackEffect(this);
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            UpdateCounterView(GemsLeft);

            if (GemsLeft > 0)
            {
                UnitySingleton<AudioManager>.Instance.PlaySoundDamage(this, false);
                _animations.CrossFade(DamageAnimation);
                StartCoroutine(StartIdleAnimation(_animations.GetClip(DamageAnimation).length));
                OnChanged("Game Object Damage processing completed");
            }
            else
            {
                State = GameObjectState.Destroying;
                UnitySingleton<AudioManager>.Instance.PlaySoundDamage(this, true);
                _animations.CrossFade(DestroyAnimation);
                StartCoroutine(DestroyDragon(_animations.GetClip(DestroyAnimation).length));
            }
        }

        public void UpdateCounterView(int value)
        {
            Text = value.ToString(NumberFormatInfo.InvariantInfo);
        }

        #endregion

        private IEnumerator StartIdleAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (State == GameObjectState.Normal)
            {
                _animations.CrossFade(IdleAnimation);
            }
        }

        /// <summary>
        /// The dragon is hidden when its death clip ends, then scores and goes.
        /// </summary>
        private IEnumerator DestroyDragon(float destroyAnimationTime)
        {
            yield return new WaitForSeconds(destroyAnimationTime);
            Visible = false;
            yield return StartCoroutine(ShowScoresAndDestroy());
        }
    }
}
