// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode, and for the
// Animator: state holders with no output. Play and CrossFade record the clip that plays; every
// clip has length 0, so a clip that does not loop is over as soon as it starts and only a looping
// one counts as playing. An Animator records the state it was told to play and its parameters.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length { get { return 0f; } }

        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
            clip = new AnimationClip { name = name };
            speed = 1f;
        }

        public string name { get; set; }

        public AnimationClip clip { get; private set; }

        public float time { get; set; }

        public float normalizedTime { get; set; }

        public float speed { get; set; }

        public float weight { get; set; }

        public bool enabled { get; set; }

        public float length { get { return clip.length; } }

        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationState _current;

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; }

        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// The state of the named clip; every name has one, as if the prefab held that clip.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }

        /// <summary>
        /// The clip that played last (stand-in only).
        /// </summary>
        public string PlayedClip { get { return _current == null ? null : _current.name; } }

        public bool isPlaying { get { return _current != null && IsLooping(_current); } }

        public bool IsPlaying(string name) { return _current != null && _current.name == name && IsLooping(_current); }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public void AddClip(AnimationClip clip, string newName) { State(newName); }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            _current = State(animation);
            _current.enabled = true;
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }

        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop()
        {
            _current = null;
        }

        public void Stop(string name)
        {
            if (_current != null && _current.name == name)
            {
                _current = null;
            }
        }

        public void Rewind(string name) { State(name).time = 0f; }

        public void Sample() { }

        public IEnumerator GetEnumerator() { return _states.Values.GetEnumerator(); }

        private AnimationState State(string name)
        {
            AnimationState state;
            if (!_states.TryGetValue(name, out state))
            {
                state = new AnimationState(name) { wrapMode = wrapMode };
                _states[name] = state;
            }
            return state;
        }

        private bool IsLooping(AnimationState state)
        {
            return state.wrapMode == WrapMode.Loop || state.wrapMode == WrapMode.PingPong || state.wrapMode == WrapMode.ClampForever;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        /// <summary>
        /// The state that played last (stand-in only).
        /// </summary>
        public string PlayedState { get; private set; }

        public void Play(string stateName) { PlayedState = stateName; }

        public void Play(string stateName, int layer) { PlayedState = stateName; }

        public void Play(string stateName, int layer, float normalizedTime) { PlayedState = stateName; }

        public void SetBool(string name, bool value) { _parameters[name] = value; }

        public bool GetBool(string name) { return _parameters.TryGetValue(name, out object value) && (bool)value; }

        public void SetInteger(string name, int value) { _parameters[name] = value; }

        public int GetInteger(string name) { return _parameters.TryGetValue(name, out object value) ? (int)value : 0; }

        public void SetFloat(string name, float value) { _parameters[name] = value; }

        public float GetFloat(string name) { return _parameters.TryGetValue(name, out object value) ? (float)value : 0f; }

        public void SetTrigger(string name) { _parameters[name] = true; }

        public void ResetTrigger(string name) { _parameters.Remove(name); }
    }
}
