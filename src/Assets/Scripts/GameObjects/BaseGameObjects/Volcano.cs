/*
 * Models a volcano obstacle that counts down turns to a fire ejection and can be frozen for a
 * number of turns. VolcanoInfo carries the countdown length; Initialize copies it into
 * TurnsForEjection and caches the Animator and the Less_Fire and More_Fire children. Each
 * EjectFire call either spends a frozen turn or counts down, and ActivityState selects which
 * Animator state plays. An ejection runs a timed coroutine that raises "Volcano eject fire effect
 * completed" and later returns to Idle, and Freeze stops that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Effects;
using Assets.Scripts.GameObjects;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class VolcanoInfo
    {
        public int TurnsForEjection;

        public VolcanoInfo() { }

        public VolcanoInfo(int turnsForEjection)
        {
            TurnsForEjection = turnsForEjection;
        }
    }

    class Volcano : Obstacle
    {
        /// <summary>
        /// _info keeps the original countdown length so TurnsForEjection can be reset after each
        /// ejection.
        /// </summary>
        VolcanoInfo _info;

        private VolcanoState _activityState;

        private int _frozenTurns;

        private Animator _animator;

        private GameObject _fireLessEffect;
        private GameObject _fireMoreEffect;

        private Coroutine _ejectCoroutine;

        public int TurnsForEjection { get; set; }

        public override bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;

                // Showing the volcano replays the Animator state for the current ActivityState.
                _animator.gameObject.SetActive(value);

                if (value)
                {
                    UpdateView();
                }
            }
        }

        public VolcanoState ActivityState
        {
            get { return _activityState; }
            private set
            {
                // UpdateView runs only on an actual change, so setting the same state again does
                // not replay the Animator state.
                var state = value != _activityState;

                _activityState = value;

                if (state)
                {
                    UpdateView();
                }
            }
        }

        public override void Initialize(object info)
        {
            // The as cast yields null for an argument that is not a VolcanoInfo, and the read of
            // _info two lines below then throws.
            _info = info as VolcanoInfo;

            ActivityState = VolcanoState.Idle;
            TurnsForEjection = _info.TurnsForEjection;

            _animator = GetComponentInChildren<Animator>();
            
            _fireLessEffect = transform.FindChild("Less_Fire").gameObject;
            _fireMoreEffect = transform.FindChild("More_Fire").gameObject;
        }

        public bool EjectFire()
        {
            // While frozen, the ejection countdown is untouched: after Freeze(2), the first call
            // leaves one turn, the second reaches 0, returns to Idle and switches to More_Fire,
            // and both calls return false.
            if (ActivityState == VolcanoState.Frozen)
            {
                _frozenTurns--;

                if (_frozenTurns <= 0)
                {
                    ActivityState = VolcanoState.Idle;

                    StartMoreEffect();
                }

               return false;
            }

            // With TurnsForEjection at 3, two calls leave 2 and 1 and return false; the third
            // reaches 0, resets to 3, sets Active, starts the coroutine and returns true.
            TurnsForEjection--;

            if (TurnsForEjection <= 0)
            {
                TurnsForEjection = _info.TurnsForEjection;
                ActivityState = VolcanoState.Active;

                _ejectCoroutine = StartCoroutine(WaitEjectFire());

                return true;
            }
            
            return false;
        }

        private IEnumerator WaitEjectFire()
        {
            // The completion event is raised 0.7 s after the ejection starts, and the volcano
            // returns to Idle 1.7 s after that.
            yield return new WaitForSeconds(0.7f);

            OnChanged("Volcano eject fire effect completed");

            yield return new WaitForSeconds(1.7f);

            ActivityState = VolcanoState.Idle;
            _ejectCoroutine = null;
        }

        private void UpdateView()
        {
            switch (ActivityState)
            {
                case VolcanoState.Idle:
                    _animator.Play("Volcano_idle");
                    break;
                case VolcanoState.Frozen:
                    _animator.Play("Volcano_frozen");
                    break;
                case VolcanoState.Active:
                    _animator.Play("Volcano_act");
                    break;
            }
        }

        public bool Freeze(int turns)
        {
            // A request equal to the stored frozen count is refused; the count keeps its last
            // value after thawing, so on a fresh volcano Freeze(0) returns false.
            if (_frozenTurns == turns)
            {
                
                return false;
            }

            if (_ejectCoroutine != null)
            {
                // Stopping a pending ejection keeps it from raising its event or setting Idle
                // while the volcano is frozen.
                StopCoroutine(_ejectCoroutine);
            }

            _frozenTurns = turns;
            ActivityState = VolcanoState.Frozen;


            StartLessEffect();

            PlayHighlightEffect();
            return true;
        }

        public override void PlayHighlightEffect()
        {
            base.PlayHighlightEffect();
            // The highlight started by the base call is stopped 1.5 s later.
            StartCoroutine(StopHighlightEffectWithDelay());
        }

        IEnumerator StopHighlightEffectWithDelay()
        {
            yield return new WaitForSeconds(1.5f);
            StopHighlightEffect();
        }

        private void StartLessEffect()
        {
            // Both effects are turned off first, so only the chosen one ends up active and it is
            // switched off and on again even if it was already on.
            _fireLessEffect.gameObject.SetActive(false);
            _fireMoreEffect.gameObject.SetActive(false);
            _fireLessEffect.gameObject.SetActive(true);
        }

        private void StartMoreEffect()
        {
            _fireLessEffect.gameObject.SetActive(false);
            _fireMoreEffect.gameObject.SetActive(false);
            _fireMoreEffect.gameObject.SetActive(true);
        }
    }
}
