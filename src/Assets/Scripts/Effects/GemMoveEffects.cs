/*
 * Drives a piece's reactions through flags and coroutines running on this component. A fall is
 * only armed by StartWatchFallEffect; it runs once DoWhenObjectStopped hears the "Move To Position
 * End" notice, and DoWhenObjectStartFall cuts a running fall short and restores the default scale.
 * The jump starts at once from StartWatchJumpEffect. IsUnderFallEffect and IsUnderJumpEffect keep
 * a second copy of either coroutine from starting. CurrentObject must be set before any effect
 * starts, since every method reads it.
 */
using System;
using System.Collections;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a board piece: it grows while selected, is dimmed while the player's track
    /// cannot take it, hops before it falls and squashes and settles when it lands. The hop rises
    /// at Amplitude / DampingRatioJumping units a second against Gravity; the settling swings
    /// RatioAtIterator times a second from ScaleEffectRange and dies out by DampingRatioJumping
    /// until it is under AccuracyStopEffectCriteria. Each effect that ends raises Changed.
    /// </summary>
    public class GemMoveEffects : MonoBehaviour, IMoveEffects
    {
        #region Constants

        /// <summary>
        /// Selected pieces are drawn 15% larger on every axis than DefaultScaleState.
        /// </summary>
        private const float SelectedScale = 1.15f;

        #endregion

        #region Fields

        private static readonly Color NotPossibleColor = new Color(0.4f, 0.4f, 0.4f, 1f);

        /// <summary>
        /// Set by StartWatchFallEffect and consumed by DoWhenObjectStopped, so one watch yields at
        /// most one fall effect.
        /// </summary>
        private bool _isWatchingFall;
        /// <summary>
        /// Kept so StopFallEffect can stop this exact coroutine.
        /// </summary>
        private Coroutine _fallEffect;

        #endregion

        public event EventHandler<EventArgsSimple> Changed;

        public BaseGameObject CurrentObject { get; set; }

        public bool IsUnderFallEffect { get; private set; }

        public bool IsUnderJumpEffect { get; private set; }

        #region Selected state

        public virtual void StartSelectedState()
        {
            CurrentObject.transform.localScale = CurrentObject.DefaultScaleState * SelectedScale;
        }

        public virtual void StopSelectedState()
        {
            CurrentObject.transform.localScale = CurrentObject.DefaultScaleState;
        }

        #endregion

        #region Possible object state

        /// <summary>
        /// A piece that can join the track keeps its look; any other piece is dimmed.
        /// </summary>
        public virtual void StartPossibleObjectState(bool isPossibleObject)
        {
            SetColor(isPossibleObject ? Color.white : NotPossibleColor);
        }

        public virtual void StopPossibleObjectState()
        {
            SetColor(Color.white);
        }

        private void SetColor(Color color)
        {
            // Tints every renderer under the piece, its own included, so a piece built of several
            // parts dims as one.
            foreach (var pieceRenderer in CurrentObject.GetComponentsInChildren<Renderer>())
            {
                pieceRenderer.material.color = color;
            }
        }

        #endregion

        #region Fall and jump

        /// <summary>
        /// Pieces show nothing more while they move.
        /// </summary>
        public void StartAtMovingEffect(int delta)
        {
        }

        public void StartWatchFallEffect()
        {
            _isWatchingFall = true;
        }

        public void StopWatchFallEffect()
        {
            _isWatchingFall = false;
        }

        public void StartWatchJumpEffect()
        {
            StartJumpEffectIndependently();
        }

        /// <summary>
        /// A watched fall ends in the fall effect.
        /// </summary>
        public void DoWhenObjectStopped(object sender, EventArgsSimple eventArgsSimple)
        {
            // The notice text must match the mover's exactly; any other notice, or a stop with no
            // watch armed, is ignored.
            if (eventArgsSimple.Info == "Move To Position End" && _isWatchingFall)
            {
                // Cleared first, so a later stop without a new StartWatchFallEffect starts no
                // fall.
                _isWatchingFall = false;
                StartFallEffectIndependently();
            }
        }

        /// <summary>
        /// A piece that starts to move again stops settling.
        /// </summary>
        public void DoWhenObjectStartFall(object sender, EventArgsSimple eventArgsSimple)
        {
            if (eventArgsSimple.Info == "Jump Before Falling" || eventArgsSimple.Info == "Start Move Game Object")
            {
                StopFallEffect();
            }
        }

        /// <summary>
        /// Virtual so dragons can leave out the landing squash; a call while the effect runs is
        /// ignored.
        /// </summary>
        public virtual void StartFallEffectIndependently()
        {
            if (IsUnderFallEffect)
            {
                return;
            }
            IsUnderFallEffect = true;
            _fallEffect = StartCoroutine(FallEffect());
        }

        public void StopFallEffect()
        {
            if (!IsUnderFallEffect)
            {
                return;
            }
            if (_fallEffect != null)
            {
                StopCoroutine(_fallEffect);
            }
            _fallEffect = null;
            IsUnderFallEffect = false;
            // Restoring DefaultScaleState undoes whatever squash the stopped coroutine left
            // mid-swing.
            CurrentObject.transform.localScale = CurrentObject.DefaultScaleState;
        }

        public virtual void StartJumpEffectIndependently()
        {
            if (IsUnderJumpEffect)
            {
                return;
            }
            IsUnderJumpEffect = true;
            StartCoroutine(JumpEffect());
        }

        private IEnumerator FallEffect()
        {
            var defaultScale = CurrentObject.DefaultScaleState;
            float time = 0f;
            // The loop ends once the decay shrinks the envelope below AccuracyStopEffectCriteria;
            // with a range of 0.2, damping 5 and criteria 0.01 it ends when e^(-5t) < 0.05, at
            // about t = 0.6 s.
            float envelope = Mathf.Abs(GameConstants.ScaleEffectRange);
            while (envelope > GameConstants.AccuracyStopEffectCriteria)
            {
                float swing = GameConstants.ScaleEffectRange * (float)Math.Exp(-GameConstants.DampingRatioJumping * time)
                              * Mathf.Cos(2f * Mathf.PI * GameConstants.RatioAtIterator * time);
                // Only y is scaled, so the piece stretches for a positive swing and squashes for a
                // negative one.
                CurrentObject.transform.localScale = new Vector3(defaultScale.x, defaultScale.y * (1f + swing), defaultScale.z);
                yield return null;
                // Time grows after the yield, so the first frame uses time 0 and shows the full
                // ScaleEffectRange.
                time += Time.deltaTime;
                envelope = Mathf.Abs(GameConstants.ScaleEffectRange) * (float)Math.Exp(-GameConstants.DampingRatioJumping * time);
            }
            CurrentObject.transform.localScale = defaultScale;
            _fallEffect = null;
            IsUnderFallEffect = false;
            OnChanged("Fall effect completed");
        }

        private IEnumerator JumpEffect()
        {
            var start = CurrentObject.transform.position;
            // The height speed·t − Gravity·t²/2 is back at zero when t = 2·speed/Gravity, which is
            // the duration; with speed 4 and Gravity 20 the hop lasts 0.4 s and peaks at 0.4 units
            // after 0.2 s.
            float speed = GameConstants.Amplitude / GameConstants.DampingRatioJumping;
            float time = 0f;
            float duration = 2f * speed / GameConstants.Gravity;
            while (time < duration)
            {
                float height = speed * time - GameConstants.Gravity * time * time / 2f;
                CurrentObject.transform.position = new Vector3(start.x, start.y + height, start.z);
                yield return null;
                time += Time.deltaTime;
            }
            // The last frame can overshoot the duration and sit slightly below the start, so the
            // exact start position is set back.
            CurrentObject.transform.position = start;
            IsUnderJumpEffect = false;
            OnChanged("Jump effect completed");
        }

        #endregion

        protected void OnChanged(string info)
        {
            // Copying the delegate keeps the null check and the call on the same handler list.
            var handler = Changed;
            if (handler != null)
            {
                handler(this, new EventArgsSimple { Info = info });
            }
        }
    }
}
