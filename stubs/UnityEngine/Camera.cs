// Stand-in for UnityEngine.Camera: a view (pose, field of view, clip planes, pixel rect) that turns screen points
// into rays; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        Rect rect = new Rect(0f, 0f, 1f, 1f); // viewport, in parts of the screen
        Matrix4x4? m_Projection;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                    if (o is Camera c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        // Set by a script, kept as set; otherwise made from the field of view, the pixel rect's aspect and the clip planes.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                Rect p = pixelRect;
                return Matrix4x4.Perspective(fieldOfView, p.height > 0f ? p.width / p.height : 1f, nearClipPlane, farClipPlane);
            }
            set { m_Projection = value; }
        }

        // From the near plane through the screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float x = (position.x - p.x) / p.width * 2f - 1f, y = (position.y - p.y) / p.height * 2f - 1f;
            Matrix4x4 inv = projectionMatrix.inverse;
            // Camera space looks down -z (Unity's convention); the pose carries it into the world.
            Matrix4x4 toWorld = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
            Vector3 near = toWorld.MultiplyPoint(inv.MultiplyPoint(new Vector3(x, y, -1f)));
            Vector3 far = toWorld.MultiplyPoint(inv.MultiplyPoint(new Vector3(x, y, 1f)));
            return new Ray(near, far - near);
        }
    }
}
