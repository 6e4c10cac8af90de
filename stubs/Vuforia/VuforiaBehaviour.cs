// Stands in for Vuforia's VuforiaBehaviour (the AR camera): the one in the scene, switched on and off.
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        private static VuforiaBehaviour mInstance;

        // The AR camera of the scene; made on a new "ARCamera" object when the scene holds none.
        public static VuforiaBehaviour Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = FindObjectOfType<VuforiaBehaviour>();
                if (mInstance == null)
                    mInstance = new GameObject("ARCamera").AddComponent<VuforiaBehaviour>();
                return mInstance;
            }
        }
    }
}
