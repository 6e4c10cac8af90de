// Stands in for Unity's Shader: found by name (every name is found; nothing is compiled or drawn).
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
