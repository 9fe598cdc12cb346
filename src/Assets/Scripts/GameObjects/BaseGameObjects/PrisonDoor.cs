/*
 * Implements a prison door that shows a remaining-gems counter and opens once that count is used
 * up. Initialize takes the starting count and finds the gem icon child, and UpdateCounterView
 * swaps between the number label and a gems sprite as the count changes. When DamageObject finds
 * GemsLeft at zero or below, it runs a chain of steps: the crystal clip, a wait for its length, a
 * door-open effect for one second, then a nine-frame door texture sequence. The end of that
 * sequence shows scores, raises the completion event and destroys the object. A positive count
 * raises the completion event at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Effects;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Animation;
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;


using ObjectType = Assets.Scripts.Shared.ObjectTypeEnum;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    class PrisonDoor : BaseGameObject, IDynamicCounter
    {
        public int GemsLeft { get; set; }

        private const string CrystalAnimation = "CrystallDoorEnter";

        private float _fixedZPosition = -2f;
        private GameObject _gemIcon;
        private UISprite _gemsSprite;

        public PrisonDoor()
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

        public override bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                
                // Only the first MeshRenderer and UILabel found under the door are switched, plus
                // the first mesh under the gem icon.
                GetComponentInChildren<MeshRenderer>().enabled = value;
                GetComponentInChildren<UILabel>().enabled = value;
                _gemIcon.GetComponentInChildren<MeshRenderer>().enabled = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            FixedZPosition = _fixedZPosition;
            _gemsSprite = transform.FindChild("gems_sprite").gameObject.GetComponent<UISprite>();
            FlagJumpToTargetBar = true;
            IsObstacle = false;
            IsTracked = true;
        }

        protected override void TuneEffect()
        {
            if (MoveEffectsInstance != null)
            {
                return;
            }

            // The door always gets the same effect type, so unlike PowerUp there is no branch for
            // a missing effect.
            MoveEffectsInstance = new GameObject("PrisonDoorMoveEffects").AddComponent<PrisonDoorMoveEffects>();
            MoveEffectsInstance.CurrentObject = this;

            Changed += MoveEffectsInstance.DoWhenObjectStopped;
            Changed += MoveEffectsInstance.DoWhenObjectStartFall;
            MoveEffectsInstance.Changed += (sender, args) =>
                                           {
                                               OnChanged("Stop Effect At Gem Event");
                                           };
        }

        public override void Initialize(object info)
        {
            // The info must be a boxed int; any other type, including null, throws at this
            // unboxing cast.
            GemsLeft = (int)info;
            Text = GemsLeft.ToString();

            // _gemIcon is first assigned here, so Visible and the destroy sequence depend on
            // Initialize having run.
            _gemIcon = transform.FindChild("substrate1").gameObject;
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");

            // GemsLeft is only read here, not decremented, so it must already hold the new count:
            // a value of 2 shows "2" and completes at once, while 0 starts the destroy sequence.
            Text = GemsLeft.ToString();

            if (GemsLeft > 0)
            {
                OnChanged("Game Object Damage processing completed");
            }
            else
            {
                // The state becomes Destroying before the animations start, and the completion
                // event is held back until the door frames end.
                State = GameObjectState.Destroying;
                UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectType, null);
                StartDestroyAnimation();
            }
        }

        private void StartDestroyAnimation()
        {
            // Clears the counter text and hides the sprite so only the crystal shows while its
            // clip plays.
            Text = string.Empty;
            _gemsSprite.enabled = false;

            var crystal = _gemIcon.transform.FindChild("crystall").gameObject;
            crystal.GetComponent<Renderer>().enabled = true;
            var crystalAnim = crystal.GetComponent<Animation>();
            crystalAnim.CrossFade(CrystalAnimation);

            // Waits exactly the clip's own length so the next step begins when the crystal
            // animation ends; the clip name must exist on the Animation component.
            StartCoroutine(WaitCrystalAnimation(crystalAnim.GetClip(CrystalAnimation).length, crystal));
        }

        private IEnumerator WaitCrystalAnimation(float length, GameObject crystal)
        {
            yield return new WaitForSeconds(length);

            crystal.GetComponent<Renderer>().enabled = false;
            _gemIcon.GetComponent<Renderer>().enabled = false;

            // The effect is a copy of the pooled EffectPrisonDoorOpen instance, parented to the
            // door and placed at its position with z reduced by 1.
            var doorEffect = UnityEngine.Object.Instantiate(PoolManager.Instance.GetInstanceByType(ObjectType.EffectPrisonDoorOpen));

            doorEffect.transform.parent = transform;
            doorEffect.transform.position = transform.position;
            doorEffect.transform.position -= new Vector3(0, 0, 1);

            StartCoroutine(WaitDoorEffectAnimation(doorEffect));
        }

        private IEnumerator WaitDoorEffectAnimation(GameObject doorEffect)
        {
            // The door-open effect gets a fixed one second before it is removed and the door
            // frames start.
            yield return new WaitForSeconds(1);

            UnityEngine.Object.DestroyObject(doorEffect);

            StartDoorAnimation();
        }

        private void StartDoorAnimation()
        {
            const string folder = "Assets/AdditionalAssets/GameObjects/Textures/Prison/DoorAnimation/_Door_{0:00}.png";

            var image = new List<Texture2D>();

            // The format {0:00} with i + 1 yields _Door_01 through _Door_09, nine frames in order.
            for (var i = 0; i < 9; i++)
            {
                var imageName = string.Format(folder, i+1);

                image.Add(ResourceHelper.Load(imageName) as Texture2D);
            }
            // The frame component is added to the door itself, and its state handler is subscribed
            // before Initialize is called.
            var animation = gameObject.AddComponent<FrameAnimation>();
            animation.AnimationStateChanged += (frameAnimation, args) =>
                                                {
                                                    // Only the Playing to Stopped transition finishes
                                                    // the door, so completion is reported once at the
                                                    // end.
                                                    if (args.OldState == FrameAnimationState.Playing &&
                                                        args.NewState == FrameAnimationState.Stopped)
                                                    {
                                                        // Scores are shown and the completion event raised
                                                        // before DestroyObject, so both run while the object
                                                        // still exists.
                                                        ShowScores();

                                                        OnChanged("Game Object Damage processing completed");

                                                        DestroyObject();
                                                    }
                                                };
            animation.Initialize(image, 0.04f, false);
            
            
        }

        public void UpdateCounterView(int value)
        {
            // A value of 3 shows the label "3" and hides the gems sprite; 0 hides the label and
            // shows the sprite instead.
            Text = value.ToString();
            GetComponentInChildren<UILabel>().enabled = (value >= 1);
            _gemsSprite.enabled = (value < 1);
        }
    }
}
