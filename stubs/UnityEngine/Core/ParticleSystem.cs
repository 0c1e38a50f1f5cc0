// Stand-in for UnityEngine.ParticleSystem: no particles are simulated; it keeps whether it plays
// and counts what was emitted.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool playOnAwake { get; set; } = true;
        /// <summary>How many particles Emit was asked for in all.</summary>
        public int particleCount { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }
}
