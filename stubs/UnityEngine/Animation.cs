// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode, and for the
// Animator: state holders with no output. A clip that the prefab file declares (Resources: its
// length and its events) plays for its length on the player loop, in scaled time, and at each
// event's time sends the event's function to the object's components (SendMessage); the first clip
// declared is the default one. Any other clip has length 0 and no events, so a clip that does not
// loop is over as soon as it starts and only a looping one counts as playing. An Animator records
// the state it was told to play and its parameters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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
        /// <summary>
        /// The clip's events as the prefab file declares them: time and function, in time order.
        /// </summary>
        internal readonly List<KeyValuePair<float, string>> Events = new List<KeyValuePair<float, string>>();

        public float length { get; internal set; }

        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip)
        {
            name = clip.name;
            this.clip = clip;
            speed = 1f;
        }

        /// <summary>
        /// The index of the clip's next event to send.
        /// </summary>
        internal int NextEvent;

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
        /// <summary>
        /// The animations playing a clip, which the player loop advances.
        /// </summary>
        private static readonly List<Animation> _playing = new List<Animation>();

        [SerializeField] private AnimationClip _clip;
        [SerializeField] private List<AnimationClip> _clips = new List<AnimationClip>();
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationState _current;

        public AnimationClip clip { get { return _clip; } set { _clip = value; } }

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

        public bool isPlaying { get { return _current != null && (IsLooping(_current) || _current.time < _current.length); } }

        public bool IsPlaying(string name) { return isPlaying && _current.name == name; }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public void AddClip(AnimationClip clip, string newName) { State(newName); }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>
        /// Plays the clip from its start, unless it is already playing.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            if (!IsPlaying(animation))
            {
                state.time = 0f;
                state.NextEvent = 0;
            }
            _current = state;
            _current.enabled = true;
            if (!_playing.Contains(this))
            {
                _playing.Add(this);
            }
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

        /// <summary>
        /// Declares a clip of the prefab (Resources); the first one is the default clip.
        /// </summary>
        internal void AddDeclaredClip(AnimationClip declared)
        {
            _clips.Add(declared);
            if (_clip == null)
            {
                _clip = declared;
            }
        }

        /// <summary>
        /// Advances every clip that plays by the frame's scaled time, sending the events it passes.
        /// </summary>
        internal static void AdvanceAll(float deltaTime)
        {
            foreach (Animation animation in _playing.ToList())
            {
                if (!animation.IsDestroyed && animation.isActiveAndEnabled && animation._current != null)
                {
                    animation.Advance(animation._current, deltaTime);
                }
                if (animation.IsDestroyed || !animation.isPlaying)
                {
                    _playing.Remove(animation);
                }
            }
        }

        private void Advance(AnimationState state, float deltaTime)
        {
            state.time += deltaTime * state.speed;
            if (!IsLooping(state))
            {
                state.time = Mathf.Min(state.time, state.length);
            }
            List<KeyValuePair<float, string>> events = state.clip.Events;
            while (state.NextEvent < events.Count && events[state.NextEvent].Key <= state.time && _current == state)
            {
                gameObject.SendMessage(events[state.NextEvent++].Value);
            }
        }

        private AnimationState State(string name)
        {
            AnimationState state;
            if (!_states.TryGetValue(name, out state))
            {
                AnimationClip declared = _clips.FirstOrDefault(c => c.name == name);
                state = new AnimationState(declared ?? new AnimationClip { name = name }) { wrapMode = wrapMode };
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
