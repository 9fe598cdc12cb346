using System.Collections;
using System.Globalization;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Level data for captured dragonlings: the gems needed to free one, the turns before it turns
    /// into a dragon, and whether it may switch places with a neighbour.
    /// </summary>
    public class CapturedDragonlingInfo
    {
        public CapturedDragonlingInfo()
        {
        }

        public CapturedDragonlingInfo(int gemsToRescue, int turnsForTransform, bool canSwitchPlace)
        {
            GemsToRescue = gemsToRescue;
            TurnsForTransform = turnsForTransform;
            CanSwitchPlace = canSwitchPlace;
        }

        public int GemsToRescue { get; set; }

        public int TurnsForTransform { get; set; }

        public bool CanSwitchPlace { get; set; }
    }

    /// <summary>
    /// Dragonling held captive. Tracks with it count down its gems; at zero it is freed: it scores
    /// and goes. If its turns run out first, it is captured: it plays its capture clip, reports
    /// it, and then reports its turn into a dragon, which the worker puts in its place.
    /// </summary>
    public class CapturedDragonling : BaseGameObject, IDynamicCounter
    {
        public const string IdleAnimation = "Idle_sad";
        public const string CaptureAnimation = "Capture";

        private Animation _animations;

        /// <summary>
        /// Lowered by the worker before DamageObject, which shows it.
        /// </summary>
        public int GemsLeft { get; set; }

        public int TurnsLeft { get; set; }

        public bool CanSwitchPlace { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            _animations = GetComponentInChildren<Animation>();
            _animations[IdleAnimation].wrapMode = WrapMode.Loop;
            FlagJumpToTargetBar = true;
            IsTracked = true;
            IsObstacle = false;
        }

        public override void Initialize(object info)
        {
            // Expects a CapturedDragonlingInfo; any other object leaves the cast null and the next
            // line throws.
            var capturedDragonlingInfo = info as CapturedDragonlingInfo;
            GemsLeft = capturedDragonlingInfo.GemsToRescue;
            TurnsLeft = capturedDragonlingInfo.TurnsForTransform;
            CanSwitchPlace = capturedDragonlingInfo.CanSwitchPlace;
            UpdateCounterView(GemsLeft);
            _animations.CrossFade(IdleAnimation);
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            UpdateCounterView(GemsLeft);

            if (GemsLeft > 0)
            {
                OnChanged("Game Object Damage processing completed");
            }
            else
            {
                State = GameObjectState.Destroying;
                StartCoroutine(ShowScoresAndDestroy());
            }
        }

        /// <summary>
        /// Takes no damage from now on; the capture and the turn are reported when its capture
        /// clip ends.
        /// </summary>
        public void Capture()
        {
            State = GameObjectState.Destroying;
            _animations.CrossFade(CaptureAnimation);
            StartCoroutine(WaitCaptureAnimation(_animations.GetClip(CaptureAnimation).length));
        }

        public void UpdateCounterView(int value)
        {
            Text = value.ToString(NumberFormatInfo.InvariantInfo);
        }

        private IEnumerator WaitCaptureAnimation(float length)
        {
            yield return new WaitForSeconds(length);
            OnChanged("Dragonling capture animation completed");
            Visible = false;
            OnChanged("Dragonling turn effect completed");
        }
    }
}
