// Stands in for Unity's Texture: the base of images, with their size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }
}
