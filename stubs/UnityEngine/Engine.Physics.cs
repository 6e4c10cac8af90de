// Host part for physics: the fixed step (rigidbodies, trigger and collision messages) and the reset of physics state.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        [ModuleInitializer]
        internal static void PhysicsInit()
        {
            FixedStepped += Physics.Step;
            Resetting += PhysicsReset;
        }

        static void PhysicsReset()
        {
            Physics.ResetState();
            Random.ResetState();
        }
    }
}
