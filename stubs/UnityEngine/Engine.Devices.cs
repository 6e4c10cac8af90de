// Host hooks for the phone's devices that this machine lacks: screen, touches, mouse, gyroscope, GPS.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static void SetScreen(int width, int height, ScreenOrientation orientation = ScreenOrientation.LandscapeLeft)
        {
            Screen.w = width;
            Screen.h = height;
            Screen.orientation = orientation;
        }

        // The fingers on the screen from the next frame on. After each frame a Began or Moved touch becomes
        // Stationary and an Ended or Canceled one is lifted, as on a device.
        public static void SetTouches(params Touch[] touches)
        {
            Input.touchList = (Touch[])touches.Clone();
            Input.touchFrame = Time.frameCount + 1;
        }

        // Moves the mouse and holds or releases its left button; GetMouseButtonDown/Up answer for the next frame.
        public static void SetMouse(Vector2 position, bool down)
        {
            Input.mouse = position;
            if (down && !Input.mouseHeld) Input.pressFrame = Time.frameCount + 1;
            if (!down && Input.mouseHeld) Input.releaseFrame = Time.frameCount + 1;
            Input.mouseHeld = down;
        }

        // Gives the device a gyroscope (SystemInfo.supportsGyroscope) turned to this attitude.
        public static void SetGyro(Quaternion attitude)
        {
            SystemInfo.gyroscope = true;
            Input.gyroscope.m_Attitude = attitude;
        }

        // Gives the device a GPS (SystemInfo.supportsLocationService) or takes it away.
        public static void SetLocationService(bool supported)
        {
            SystemInfo.locationService = supported;
        }

        // The clips played with AudioSource.PlayOneShot, in order (the speaker is a device).
        public static System.Collections.Generic.List<AudioClip> OneShots { get; } = new System.Collections.Generic.List<AudioClip>();

        static void DevicesReset()
        {
            OneShots.Clear();
            Screen.w = 1280;
            Screen.h = 720;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Input.touchList = new Touch[0];
            Input.mouse = Vector3.zero;
            Input.mouseHeld = false;
            Input.touchFrame = Input.pressFrame = Input.releaseFrame = 0;
            Input.gyroscope = new Gyroscope();
            Input.locationService = new LocationService();
            SystemInfo.gyroscope = SystemInfo.locationService = false;
        }

        [ModuleInitializer]
        internal static void DevicesInit()
        {
            Resetting += DevicesReset;
        }
    }
}
