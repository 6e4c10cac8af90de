// Stands in for Unity's legacy Animation component and its AnimationState and WrapMode: clips by name, the one
// last played runs with its speed (no curves are sampled: the clips are art).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string current;

        AnimationState playing { get { return current == null ? null : this[current]; } }

        public AnimationState this[string name]
        {
            get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip };
        }

        public bool isPlaying { get { return playing != null; } }
        public bool IsPlaying(string name) { return playing != null && current == name; }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            if (s != playing) s.time = s.speed < 0f ? s.length : 0f;
            current = animation;
            return true;
        }

        // The fade is instant: the clip plays at once.
        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

        /// <summary>
        /// Unlike Unity, Stop leaves the state's time as it was; the next Play resets it anyway.
        /// </summary>
        public void Stop() { current = null; }

        void Update()
        {
            AnimationState s = playing;
            if (s == null) return;
            s.time += Time.deltaTime * s.speed;
            // Unlike Unity, PingPong does not bounce back and forth here: like Once, it clamps at
            // an end and stops.
            if (s.wrapMode == WrapMode.Loop) return;
            if (s.time > s.length || s.time < 0f)
            {
                s.time = Mathf.Clamp(s.time, 0f, s.length);
                if (s.wrapMode != WrapMode.ClampForever) current = null;
            }
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode = WrapMode.Default;
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }
}
