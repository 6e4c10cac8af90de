// Stand-in for UnityEngine.LayerMask: a 32-bit layer mask; layer names come from ProjectSettings/TagManager.txt
// beside the binaries (Unity's TagManager settings).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static string[] names;

        static string[] Names
        {
            get
            {
                if (names != null) return names;
                // When TagManager.txt is missing, every name stays null and NameToLayer("Default")
                // gives -1, unlike Unity, where built-in layers such as Default, TransparentFX,
                // Ignore Raycast, Water and UI always have names.
                string[] n = new string[32];
                string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.txt");
                if (File.Exists(path))
                {
                    foreach (string raw in File.ReadAllLines(path))
                    {
                        string line = raw.Trim();
                        int colon = line.IndexOf(':');
                        if (line.StartsWith("#") || colon < 0) continue;
                        if (int.TryParse(line.Substring(0, colon).Trim(), out int layer) && layer >= 0 && layer < 32)
                            n[layer] = line.Substring(colon + 1).Trim();
                    }
                }
                return names = n;
            }
        }

        public static int NameToLayer(string layerName)
        {
            string[] n = Names;
            for (int i = 0; i < 32; i++)
                if (!string.IsNullOrEmpty(n[i]) && n[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
