// Stands in for Unity's TextMesh: 3D text whose string is kept (nothing is drawn).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}
