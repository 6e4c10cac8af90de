// Stands in for Unity's Animator (Mecanim). No state machine: the controller asset is art, so the host plays its part
// by calling Play/CrossFade; the Animator keeps parameters and the state last set, whose time runs with speed.
// It sends OnAnimatorMove to its object's scripts each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Names seen by StringToHash (a cache of a fixed function, so kept across Engine.Reset).
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public float speed = 1f;
        public bool applyRootMotion = true;
        public RuntimeAnimatorController runtimeAnimatorController;

        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        int state;
        float stateTime;

        // No root motion: the body moves only by what the scripts do.
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Unity hashes names with CRC-32: fixed and the same in every run.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            int hash = (int)~crc;
            lock (names) names[hash] = name;
            return hash;
        }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }

        // Damped: moves toward value by deltaTime / (dampTime + deltaTime) of the way.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            floats[id] = dampTime + deltaTime <= 0f ? value : current + (value - current) * deltaTime / (dampTime + deltaTime);
        }

        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        // As Unity: without a normalizedTime, playing the state it is already in goes on; another state starts at 0.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime;
            else if (stateNameHash != state) stateTime = 0f;
            state = stateNameHash;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // The fade is instant: the new state is current at once.
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateNameHash, layer, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { nameHash = state, normalizedTime = stateTime };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        // A clip of the controller named as the state (its last path part) gives the length, else 1 second.
        float StateLength()
        {
            string name;
            lock (names) if (!names.TryGetValue(state, out name)) return 1f;
            name = name.Substring(name.LastIndexOf('.') + 1);
            if (runtimeAnimatorController != null)
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                    if (clip != null && clip.name == name && clip.length > 0f) return clip.length;
            return 1f;
        }

        // Animation is evaluated after the scripts' Update, as in Unity: the state time runs on and scripts of
        // this object get OnAnimatorMove (to apply or replace root motion).
        void LateUpdate()
        {
            stateTime += Time.deltaTime * speed / StateLength();
            foreach (var mb in GetComponents<MonoBehaviour>())
                if (mb.enabled) Engine.Call(mb, "OnAnimatorMove", new object[0], out bool found);
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    // Transitions are instant here: no transition is ever running.
    public struct AnimatorTransitionInfo
    {
        public int nameHash { get; internal set; }
    }
}
