// Stands in for FinalIK's LookAtIK (IK solving, part of rendering): holds its solver; no pose is solved here.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        // Stops the component solving.
        public void Disable()
        {
            enabled = false;
        }
    }
}
