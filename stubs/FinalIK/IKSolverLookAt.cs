// Stands in for FinalIK's IKSolverLookAt (IK solving, part of rendering): the aim point and its weight, kept as values.
using UnityEngine;

namespace RootMotion.FinalIK
{
    [System.Serializable]
    public class IKSolverLookAt
    {
        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;
    }
}
