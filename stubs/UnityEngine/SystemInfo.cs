// Stands in for Unity's SystemInfo: this machine's name and model; a gyroscope or GPS only if the host gives one
// (Engine.SetGyro, Engine.SetLocationService).
namespace UnityEngine
{
    public static class SystemInfo
    {
        internal static bool gyroscope, locationService;

        public static string deviceName { get { return System.Environment.MachineName; } }
        public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static bool supportsGyroscope { get { return gyroscope; } }
        public static bool supportsLocationService { get { return locationService; } }
    }
}
