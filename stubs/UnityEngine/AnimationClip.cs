// Stands in for Unity's AnimationClip: a named clip with a length (its curves are art).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Seconds; set by the host, as the imported art would.
        public float length { get; set; } = 1f;
    }
}
