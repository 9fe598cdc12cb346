// Stand-in for Unity's AudioSource: a state holder with no sound output. Play records the clip and
// the source counts as playing until Stop (clips here have no length to run out); PlayOneShot
// records each clip it is given in OneShotClips, which the host and tests can read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private readonly List<AudioClip> _oneShotClips = new List<AudioClip>();

        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// The clips given to PlayOneShot, oldest first (stand-in only).
        /// </summary>
        public IReadOnlyList<AudioClip> OneShotClips { get { return _oneShotClips; } }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                _oneShotClips.Add(clip);
            }
        }
    }
}
