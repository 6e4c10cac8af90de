// Stands in for FinalIK's demo Amplifier (an offset on the full-body IK, part of rendering): its weight, kept as a value.
using UnityEngine;

namespace RootMotion.FinalIK.Demos
{
    public class Amplifier : MonoBehaviour
    {
        public float weight = 1f;
    }
}
