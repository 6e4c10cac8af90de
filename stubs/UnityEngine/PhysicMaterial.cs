// Stand-in for UnityEngine.PhysicMaterial: the material a collider is given (no friction model here).
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }
}
