// Stands in for Unity's Input: touches, mouse, gyroscope and location, as the host sets them through Engine.SetTouches,
// Engine.SetMouse and Engine.SetGyro (this machine has no touch screen nor sensors).
namespace UnityEngine
{
    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static Vector3 mouse;
        internal static bool mouseHeld;
        internal static int touchFrame, pressFrame, releaseFrame;     // the frames the host's last changes are for
        internal static Gyroscope gyroscope = new Gyroscope();
        internal static LocationService locationService = new LocationService();

        public static int touchCount { get { return Current().Length; } }
        public static Touch[] touches { get { return Current(); } }

        // In the frames after the host set them, fingers that began or moved stay still and lifted ones are gone.
        static Touch[] Current()
        {
            if (Time.frameCount <= touchFrame) return (Touch[])touchList.Clone();
            var held = new System.Collections.Generic.List<Touch>();
            foreach (Touch t in touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                held.Add(s);
            }
            return held.ToArray();
        }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == pressFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == releaseFrame; }

        public static Gyroscope gyro { get { return gyroscope; } }
        public static LocationService location { get { return locationService; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public class Gyroscope
    {
        internal Quaternion m_Attitude = Quaternion.identity;

        public bool enabled { get; set; }
        public Quaternion attitude { get { return m_Attitude; } }
    }

    // No GPS here: a started service runs when the host said the device has one, else it fails.
    public class LocationService
    {
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;

        public void Start()
        {
            status = SystemInfo.supportsLocationService ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3
    }
}
