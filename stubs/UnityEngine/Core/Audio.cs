// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip: no sound; a source keeps its
// settings and plays a clip until it is stopped, or for the clip's length when one is set.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { name = ""; }
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (!loop && clip.length > 0f && Time.unscaledTimeAsDouble - startedAt >= clip.length) playing = false;
                return playing;
            }
        }
        public float time { get { return playing ? (float)(Time.unscaledTimeAsDouble - startedAt) : 0f; } set { startedAt = Time.unscaledTimeAsDouble - value; } }

        public void Play() { playing = clip != null; startedAt = Time.unscaledTimeAsDouble; }
        /// <summary>
        /// The delay is ignored here; Unity waits that many samples before starting.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }
        /// <summary>
        /// Does nothing here, unlike Unity, which plays the clip once over whatever is already
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
