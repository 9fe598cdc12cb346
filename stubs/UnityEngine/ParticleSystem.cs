// Stand-in for Unity's ParticleSystem: a state holder with no particles. Play, Pause and Stop set
// isPlaying and isPaused; the start colour and the other settings are only kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public bool isPaused { get; private set; }

        public bool isStopped { get { return !isPlaying && !isPaused; } }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; }

        public float duration { get; set; }

        public Color startColor { get; set; } = Color.white;

        public float startSize { get; set; } = 1f;

        public float startSpeed { get; set; }

        public float startLifetime { get; set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Play(bool withChildren) { Play(); }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
        }

        public void Stop(bool withChildren) { Stop(); }

        public void Pause()
        {
            isPaused = isPlaying;
            isPlaying = false;
        }

        public void Clear() { }

        public void Emit(int count) { }
    }
}
