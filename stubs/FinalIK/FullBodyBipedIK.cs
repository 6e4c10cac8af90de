// Stands in for FinalIK's FullBodyBipedIK (IK solving, part of rendering): a component switched on and off.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
        // Stops the component solving.
        public void Disable()
        {
            enabled = false;
        }
    }
}
