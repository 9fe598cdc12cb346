/*
 * Plays a flipbook animation by swapping the main texture of the object's renderer material
 * through a list of frames, one frame per fixed interval of game time. Initialize must be called
 * first: the state starts as Stopped, so Update does nothing until Initialize shows frame 0 and
 * sets Playing. Every state change goes through the State setter, which raises
 * AnimationStateChanged with the old and new states. That includes the automatic stop when a
 * one-shot animation reaches its last frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Strategy.Animation
{
    /// <summary>
    /// класс кадровой анимации
    /// </summary>
    class FrameAnimation : MonoBehaviour
    {
        /// <summary>
        /// Raised on every State assignment, even when the new state equals the old one.
        /// </summary>
        public event System.Action<FrameAnimation, AnimationStateArgs> AnimationStateChanged;

        private List<Texture2D> _frames;
        private float _frameTime;
        private bool _repeatForever;
        private int _currentFrame;
        private float _frameDisplayStartTime;

        private FrameAnimationState _state = FrameAnimationState.Stopped;
        public FrameAnimationState State
        {
            get
            {
                return _state;
            }
            set
            {
                // The old value is captured before it is overwritten so the event can report the
                // transition.
                FrameAnimationState oldState = _state;
                _state = value;
                OnAnimationStateChanged(new AnimationStateArgs(oldState, _state));
            }
        }

        protected virtual void OnAnimationStateChanged(AnimationStateArgs args)
        {
            if (AnimationStateChanged != null) AnimationStateChanged(this, args);
        }

        public void Initialize(List<Texture2D> frames, float frameTime, bool repeatForever = false)
        {
            _frames = frames;
            _frameTime = frameTime;
            _repeatForever = repeatForever;

            _currentFrame = 0;
            // Frame 0 is shown at once; an empty frame list throws here because index 0 does not
            // exist.
            GetComponent<Renderer>().material.mainTexture = this._frames[this._currentFrame];
            _frameDisplayStartTime = Time.time;

            State = FrameAnimationState.Playing;
        }

        public void Update()
        {
            switch (State)
            {
                case FrameAnimationState.Paused:
                case FrameAnimationState.Stopped:
                    return;
            }

            // Update advances at most one frame per call and restarts the timer at the current
            // time, so any time beyond the interval is dropped. For example, with a 0.1 interval
            // and a frame shown at 1.00, a call at 1.13 shows the next frame and times it from
            // 1.13.
            float frameTime = Time.time - _frameDisplayStartTime;
            if (frameTime >= _frameTime)
            {
                _currentFrame++;
                if (_currentFrame >= _frames.Count)
                {
                    // A one-shot animation holds its last frame and stops, which raises the event.
                    // A looping one wraps back to frame 0.
                    if (!_repeatForever)
                    {
                        _currentFrame = _frames.Count - 1;
                        State = FrameAnimationState.Stopped;
                    }
                    else
                    {
                        _currentFrame = 0;
                    }
                }
                GetComponent<Renderer>().material.mainTexture = _frames[_currentFrame];
                _frameDisplayStartTime = Time.time;
            }
        }
    }

    class AnimationStateArgs
    {
        public readonly FrameAnimationState OldState;
        public readonly FrameAnimationState NewState;

        public AnimationStateArgs(FrameAnimationState oldState, FrameAnimationState newState)
        {
            this.OldState = oldState;
            this.NewState = newState;
        }
    }
}
