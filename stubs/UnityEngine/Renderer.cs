// Stands in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer: shown or hidden, with shared materials and,
// as Unity, a per-renderer copy made on the first use of material/materials (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        // A renderer with no material gets a default one, as a new primitive has.
        public Material material
        {
            get
            {
                if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Material" } };
                Instantiate();
                return shared[0];
            }
        }

        public Material[] materials
        {
            get { Instantiate(); return (Material[])shared.Clone(); }
        }

        void Instantiate()
        {
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null && shared[i].owner != this)
                    shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }
}
