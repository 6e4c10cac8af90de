// Stands in for Unity's Screen, ScreenOrientation and SleepTimeout: the size and orientation the host sets with
// Engine.SetScreen (default 1280 x 720, landscape).
namespace UnityEngine
{
    public static class Screen
    {
        internal static int w = 1280, h = 720;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
