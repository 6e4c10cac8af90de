// Stand-in for UnityEngine.Application: level loading through the Engine's scene builders, paths, device values.
namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isLoadingLevel => Engine.pendingLoads.Count > 0;

        public static void LoadLevel(string name) => Engine.RequestLoad(name, null);

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }

        public static string persistentDataPath => Engine.PersistentDataPath;
        public static SystemLanguage systemLanguage => Engine.language;
        public static NetworkReachability internetReachability => Engine.reachability;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Nothing is opened, unlike Unity, which opens the URL in a browser; here the URL is kept
        /// in Engine.LastURL and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.LastURL = url;
            Debug.Log("OpenURL " + url);
        }
    }
}
