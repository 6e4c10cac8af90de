// Stand-in for UnityEngine.Object: names, instance ids, Unity's null (a destroyed object equals null),
// Instantiate (clones a hierarchy, remapping references inside it), deferred Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        readonly int instanceId = ++lastId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Asset;
        internal bool m_DontDestroyOnLoad;

        public string name
        {
            // A destroyed object still gives its name here, whereas Unity throws when the name of
            // a destroyed object is read.
            get { return this is Component c ? c.gameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        internal virtual bool IsDead => m_Destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDead;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsDead;

        public override int GetHashCode() => instanceId;

        public override string ToString() => (name ?? "null") + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => Engine.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, position, rotation);

        // ---- Destroy ----

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            if (target is Component c) c.gameObject.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else if (target is GameObject go) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else target.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindObjects(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).ConvertAll(o => (T)o).ToArray();
    }
}
