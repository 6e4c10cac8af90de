// Stand-in for UnityEngine.Resources: assets the host registered (Engine.Register), else files under Resources/
// beside the binaries (.txt/.bytes/.json/.xml → TextAsset, .png/.jpg → Texture2D).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };
        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        internal static readonly Dictionary<string, Object> fileCache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (Engine.registered.TryGetValue(path, out var asset))
            {
                var found = Match(asset, systemTypeInstance);
                if (found != null) return found;
            }
            foreach (var ext in Extensions(systemTypeInstance))
            {
                var o = LoadFile(Path.Combine(Root, path + ext), systemTypeInstance);
                if (o != null) return o;
            }
            return null;
        }

        static Object Match(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static IEnumerable<string> Extensions(Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset))) foreach (var e in TextExtensions) yield return e;
            if (type.IsAssignableFrom(typeof(Texture2D))) foreach (var e in ImageExtensions) yield return e;
        }

        static Object LoadFile(string file, Type type)
        {
            if (fileCache.TryGetValue(file, out var cached)) return type.IsInstanceOfType(cached) ? cached : null;
            if (!File.Exists(file)) return null;
            Object o;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (Array.IndexOf(ImageExtensions, ext) >= 0)
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                o = tex;
            }
            else if (Array.IndexOf(TextExtensions, ext) >= 0) o = new TextAsset(File.ReadAllBytes(file));
            else return null;
            o.name = Path.GetFileNameWithoutExtension(file);
            o.m_Asset = true;
            fileCache[file] = o;
            return type.IsInstanceOfType(o) ? o : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var result = new List<Object>();
            foreach (var kv in Engine.registered)
                if (path == "" || kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) ||
                    kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                {
                    var o = Match(kv.Value, systemTypeInstance);
                    if (o != null) result.Add(o);
                }
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    var o = LoadFile(file, systemTypeInstance);
                    if (o != null) result.Add(o);
                }
            return result.ToArray();
        }

        /// <summary>
        /// Does nothing in this stub, so a loaded file stays in fileCache and later loads return
        /// the same object; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Returns an operation that is already done and unloads nothing, unlike Unity, which
        /// unloads assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_Done = true };
    }
}
