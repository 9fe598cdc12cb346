/*
 * Moves a particle effect from a start point to a target with iTween, then reports completion
 * through TargetReached once the start delay, travel time and destroy delay have all passed.
 * Initialize must run before Play, because it sets the target and timings that the Moving
 * coroutine reads. Initialize also subscribes to the UI manager's popup events, so the effect
 * hides while any popup is open and the subscriptions are removed in OnDestroy.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using UnityEngine;

namespace Assets.Scripts.GameObjects.Effects
{
    public class ParticleFlyingEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;

        private Vector3 _targetPosition;
        private float _movingTime;
        private float _currentTime;
        private float _delayBeforeDestroy;
        private float _delayBeforeStart;
        public Action<MonoBehaviour> TargetReached;
        private bool _targetReached;


        void Awake()
        {
        }

        void Update()
        {
            _currentTime += Time.deltaTime;
            // The timer counts from the first Update, not from Play, and it does not advance while
            // the object is inactive. Example: start 0.5, move 1.0 and destroy 0.3 fire once
            // _currentTime reaches 1.8 s.
            if (_currentTime >= _movingTime + _delayBeforeDestroy + _delayBeforeStart)
            {
                // Nothing resets the timer, so once the sum is passed the callback runs again on
                // each later frame while this component stays enabled.
                if (TargetReached != null)
                    TargetReached(this);
            }
        }

        public void Initialize(Vector3 startPos, Vector3 targetPos, EffectsHelper.FlyingEffectParameters parameters)
        {
            _targetPosition = targetPos;
            _delayBeforeDestroy = parameters.DelayBeforeDestroy;
            _delayBeforeStart = parameters.DelayBeforeStart;
            _movingTime = parameters.MovementTime;
            gameObject.transform.position = startPos;

            UIManager.Instance.PopupOpened += UIManager_PopupOpened;
            UIManager.Instance.PopupClosed += UIManager_PopupClosed;
        }

        public void Play()
        {
            _particleSystem.Play();
            StartCoroutine(Moving());
        }

        /// <summary>
        /// Waits out the start delay, then hands the movement to iTween, which eases in and out
        /// over _movingTime seconds.
        /// </summary>
        IEnumerator Moving()
        {
            yield return new WaitForSeconds(_delayBeforeStart);
            iTween.MoveTo(gameObject,
                          iTween.Hash("x", _targetPosition.x, "y", _targetPosition.y, "z", _targetPosition.z,
                                      "time", _movingTime, "easetype",
                                      iTween.EaseType.easeInOutQuad));
        }

        private void UIManager_PopupOpened(UIElementType obj)
        {
            _particleSystem.GetComponent<Renderer>().enabled = false;
            gameObject.SetActive(false);
        }

        private void UIManager_PopupClosed(UIElementType obj)
        {
            // Several popups can be open at once, so the effect reappears only after the last one
            // closes.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                _particleSystem.GetComponent<Renderer>().enabled = true;
                gameObject.SetActive(true);
            }
        }

        void OnDestroy()
        {
            UIManager.Instance.PopupOpened -= UIManager_PopupOpened;
            UIManager.Instance.PopupClosed -= UIManager_PopupClosed;
        }
    }
}
