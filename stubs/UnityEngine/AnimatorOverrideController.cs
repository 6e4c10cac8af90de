// Stands in for Unity's RuntimeAnimatorController and AnimatorOverrideController: controller assets that hold clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] clips = new AnimationClip[0];

        // Set by the host (in Unity the controller asset is art made in the editor).
        public virtual AnimationClip[] animationClips { get { return clips; } set { clips = value ?? new AnimationClip[0]; } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Overrides the clip of the base controller that has this name.
        public AnimationClip this[string name]
        {
            get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : Find(name); }
            set { overrides[name] = value; }
        }

        // The base controller's clips, each replaced by its override.
        public override AnimationClip[] animationClips
        {
            get
            {
                if (runtimeAnimatorController == null) return new AnimationClip[0];
                AnimationClip[] list = (AnimationClip[])runtimeAnimatorController.animationClips.Clone();
                for (int i = 0; i < list.Length; i++)
                {
                    AnimationClip c;
                    if (list[i] != null && overrides.TryGetValue(list[i].name, out c) && c != null) list[i] = c;
                }
                return list;
            }
        }

        AnimationClip Find(string name)
        {
            if (runtimeAnimatorController != null)
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == name) return c;
            return null;
        }
    }
}
