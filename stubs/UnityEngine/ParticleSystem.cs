// Stands in for Unity's ParticleSystem: it plays (from wake, as playOnAwake does) until stopped, with its start size;
// no particles are drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing = true;

        public float startSize = 1f;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
