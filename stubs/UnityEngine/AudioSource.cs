// Stands in for Unity's AudioSource and AudioRolloffMode. There is no sound device: nothing is heard, but a played
// clip runs for its length (scaled by pitch) and the 3D settings are kept as values.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float dopplerLevel = 1f;
        public float spread;

        bool playing, paused;
        float position;

        public bool isPlaying { get { return playing && !paused; } }

        // Seconds into the clip.
        public float time { get { return position; } set { position = Mathf.Max(0f, value); } }

        // Playing again restarts the clip; after Pause it goes on from where it was.
        public void Play()
        {
            if (!paused) position = 0f;
            paused = false;
            playing = clip != null;
        }

        public void Stop() { playing = paused = false; position = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        // A one-shot would only be heard: it changes nothing of the source; the host reads Engine.OneShots.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Engine.OneShots.Add(clip); }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            if (!isPlaying) return;
            if (clip == null) { Stop(); return; }
            position += Time.unscaledDeltaTime * pitch;
            if (position < clip.length) return;
            if (loop && clip.length > 0f) position %= clip.length;
            else Stop();
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }
}
