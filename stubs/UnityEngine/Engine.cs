// The host's part (what Unity's player loop and scene files do): frames, reset, scene builders, assets, logs.
// Not a Unity class. Other engine parts add their host hooks in partial files Engine.<Part>.cs.
#pragma warning disable SYSLIB0050 // the serializable flags are what Unity's serialization reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        // ---- host API ----

        /// Every Debug.Log/LogWarning/LogError message, in order.
        public static List<string> Logs { get; } = new List<string>();

        /// The last address given to Application.OpenURL.
        public static string LastURL { get; internal set; }

        /// Raised by Reset after everything is destroyed: each engine part clears its static state here.
        internal static event Action Resetting;

        /// Raised after the scripts' FixedUpdate at each fixed step (physics).
        internal static event Action<float> FixedStepped;

        public static void Reset()
        {
            suspend = 0;
            // A script's OnDisable/OnDestroy may make new objects (a singleton's Instance): those go too.
            for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
                foreach (var go in objects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            foreach (var so in scriptables.ToArray()) DestroyNow(so);
            objects.Clear();
            scriptables.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            sceneNames.Clear();
            registered.Clear();
            Resources.fileCache.Clear();
            inFrame = false;
            Time.Reset();
            Application.loadedLevelName = "";
            Application.targetFrameRate = -1;
            language = SystemLanguage.English;
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            LastURL = null;
            if (ownPath && persistentPath != null)
                try { Directory.Delete(persistentPath, true); } catch (IOException) { }
            persistentPath = null;
            ownPath = false;
            PlayerPrefs.Forget();
            Resetting?.Invoke();
            Logs.Clear();
        }

        /// One frame: Start, fixed steps (FixedUpdate, physics), Update, Invoke, coroutines, LateUpdate, end of frame.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.m_UnscaledDelta = deltaTime;
                Time.m_Unscaled += deltaTime;
                Time.m_Delta = deltaTime * Time.timeScale;
                Time.m_Time += Time.m_Delta;

                foreach (var c in Live(false))
                {
                    if (c.m_Started || !c.m_Live || c.IsDead) continue;
                    c.m_Started = true;
                    if (Call(c, "Start", NoArgs, out _) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, "Start");
                }
                // Unlike Unity, neither deltaTime nor this catch-up is capped by a maximum delta
                // time, so a long frame runs every fixed step it spans: Frame(0.1f) with
                // fixedDeltaTime 0.02 runs five FixedUpdates in this frame.
                while (Time.fixedDeltaTime > 0f && Time.m_FixedTime + Time.fixedDeltaTime <= Time.m_Time + 1e-6)
                {
                    Time.m_FixedTime += Time.fixedDeltaTime;
                    Time.m_InFixed = true;
                    try
                    {
                        Broadcast("FixedUpdate");
                        try { FixedStepped?.Invoke(Time.fixedDeltaTime); }
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
                    finally { Time.m_InFixed = false; }
                }
                Broadcast("Update");
                RunInvokes();
                ResumeCoroutines(Phase.Update);
                Broadcast("LateUpdate");
                ResumeCoroutines(Phase.EndOfFrame);
                var doomed = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var d in doomed) DestroyNow(d);
                ProcessLoads();
            }
            finally { inFrame = false; }
        }

        /// Runs frames for the given time.
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// Registers a scene builder: Application.LoadLevel(name) runs it (as Build) after clearing the scene.
        /// Scenes get build indices in the order they are registered.
        public static void Scene(string name, Action builder)
        {
            scenes[name] = builder;
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
        }

        /// Runs a builder now; the objects it makes wake together after it returns (Awake/OnEnable), Start on the next frame.
        public static void Build(Action builder)
        {
            suspend++;
            try { builder(); }
            finally { suspend--; }
            if (suspend == 0) RefreshAll();
        }

        /// Marks a GameObject (with its hierarchy) or ScriptableObject as an asset: out of the scene, never woken or found.
        public static T Asset<T>(T obj) where T : Object
        {
            if (obj is Component c) c.m_GameObject.m_Asset = true;
            else obj.m_Asset = true;
            if (obj is GameObject go) Refresh(go);
            return obj;
        }

        /// Makes Resources.Load(resourcesPath) answer this asset.
        public static void Register(string resourcesPath, Object asset)
        {
            registered[resourcesPath.Replace('\\', '/').Trim('/')] = Asset(asset);
        }

        /// The folder of Application.persistentDataPath (PlayerPrefs are read from it).
        public static void SetPersistentDataPath(string path)
        {
            path = Path.GetFullPath(path);
            Directory.CreateDirectory(path);
            if (ownPath && persistentPath != null && persistentPath != path)
                try { Directory.Delete(persistentPath, true); } catch (IOException) { }
            persistentPath = path;
            ownPath = false;
            PlayerPrefs.Forget();
        }

        public static void SetLanguage(SystemLanguage value) => language = value;

        public static void SetInternetReachability(NetworkReachability value) => reachability = value;

        /// The player quits: OnApplicationQuit to every live script.
        public static void Quit() => Broadcast("OnApplicationQuit", false);

        /// The app goes to the background (true) or comes back: OnApplicationPause to every live script.
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", false, paused);

        /// The app gains (true) or loses focus: OnApplicationFocus to every live script.
        public static void ApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", false, focused);

        // ---- state ----

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneNames = new List<string>();
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static SystemLanguage language = SystemLanguage.English;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        static int suspend;
        static bool inFrame;
        static string persistentPath;
        static bool ownPath;
        static readonly object[] NoArgs = new object[0];

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        internal static string PersistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(persistentPath);
                    ownPath = true;
                }
                return persistentPath;
            }
        }

        // ---- lifecycle ----

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Sync(Component c)
        {
            if (suspend > 0 || c is Transform || c.IsDead) return;
            var go = c.m_GameObject;
            if (!go.activeInHierarchy || go.IsAsset)
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Call(c, "OnDisable", NoArgs, out _);
                }
                if (c is MonoBehaviour mb && !go.activeInHierarchy) StopCoroutines(mb, _ => true);
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, "Awake", NoArgs, out _);
                if (c.IsDead || !go.activeInHierarchy) return;
            }
            bool enabled = !(c is Behaviour b) || b.m_Enabled;
            if (enabled != c.m_Live)
            {
                c.m_Live = enabled;
                Call(c, enabled ? "OnEnable" : "OnDisable", NoArgs, out _);
            }
        }

        internal static void Sync(ScriptableObject so)
        {
            // An asset ScriptableObject that has not woken is never woken here (no Awake or
            // OnEnable), where Unity sends both when an asset loads.
            if (suspend > 0 || so.IsDead || so.m_Asset && !so.m_Awoken) return;
            if (!so.m_Awoken)
            {
                so.m_Awoken = true;
                Call(so, "Awake", NoArgs, out _);
            }
            if (!so.m_Live && !so.IsDead)
            {
                so.m_Live = true;
                Call(so, "OnEnable", NoArgs, out _);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go == null) return;
            foreach (var c in go.components.ToArray()) Sync(c);
            foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.m_GameObject);
        }

        static void RefreshAll()
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray()) Sync(c);
            foreach (var so in scriptables.ToArray()) Sync(so);
        }

        // Components of live scene objects that got OnEnable (and Start, when started is true), in creation order.
        static List<Component> Live(bool started)
        {
            var list = new List<Component>();
            foreach (var go in objects)
                foreach (var c in go.components)
                    if (c.m_Live && (!started || c.m_Started)) list.Add(c);
            return list;
        }

        // A message to every live script (only those past Start when started is true).
        static void Broadcast(string message, bool started = true, params object[] args)
        {
            foreach (var c in Live(started))
                if (c.m_Live && !c.IsDead) Call(c, message, args, out _);
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            return c;
        }

        // ---- messages by reflection ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name) =>
            Array.Find(Methods(type, name), m => m.GetParameters().Length == 0);

        static bool Fits(object[] args, ParameterInfo[] ps)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var t = ps[i].ParameterType;
                if (args[i] == null ? t.IsValueType && Nullable.GetUnderlyingType(t) == null : !t.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        // Calls the message method named name on target, if it has one (found). A method whose parameters
        // don't fit the arguments is not called; a parameterless one is called without them.
        internal static object Call(object target, string name, object[] args, out bool found)
        {
            var methods = Methods(target.GetType(), name);
            found = methods.Length > 0;
            if (!found) return null;
            MethodInfo pick = Array.Find(methods, m => Fits(args, m.GetParameters()));
            object[] callArgs = args;
            if (pick == null)
            {
                pick = Array.Find(methods, m => m.GetParameters().Length == 0);
                callArgs = null;
            }
            if (pick == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name +
                               ": its parameters don't fit the message (" + args.Length + " argument(s)).");
                return null;
            }
            try { return pick.Invoke(target, callArgs); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // SendMessage to every component of an active object; true if one of them has the method.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            var args = new[] { value };
            foreach (var c in go.components.ToArray())
            {
                if (c is Transform || c.IsDead) continue;
                // As Unity, a message method that is a coroutine (returns IEnumerator) is started as one.
                if (Call(c, name, args, out bool found) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
                received |= found;
            }
            return received;
        }

        // ---- coroutines and Invoke ----

        enum Phase { Update, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.IsDead) return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.m_Frame = Time.frameCount;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_Done) return;
            if (!more)
            {
                co.m_Done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.m_Routine.Current;
            if (y is IEnumerator inner && !(y is IWait)) y = StartCoroutine(co.m_Owner, inner, null);
            co.m_Wait = y;
            if (y is WaitForSeconds w) co.m_WaitUntil = Time.m_Time + w.m_Seconds;
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            var w = co.m_Wait;
            if (phase == Phase.EndOfFrame) return w is WaitForEndOfFrame;
            if (w is WaitForEndOfFrame || co.m_Frame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.m_Time >= co.m_WaitUntil - 1e-6;
            if (w is Coroutine inner) return inner.m_Done;
            if (w is IWait wait) return !wait.keepWaiting;
            var isDone = w?.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
            if (isDone != null && isDone.PropertyType == typeof(bool)) return (bool)isDone.GetValue(w);
            return true;
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.IsDead)
                {
                    co.m_Done = true;
                    coroutines.Remove(co);
                }
                else if (Ready(co, phase)) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in coroutines.ToArray())
                if (co.m_Owner == (object)owner && match(co))
                {
                    co.m_Done = true;
                    coroutines.Remove(co);
                }
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.owner.IsDead)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (Time.m_Time + 1e-6 < inv.due) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method, NoArgs, out bool found);
                if (!found) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- scenes ----

        // LoadLevel: at once when the host calls it, at the end of the frame when a script does (as Unity).
        // LoadLevelAsync: at the end of the (next) frame.
        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (name == null) return;
            if (inFrame || op != null) pendingLoads.Add((name, op));
            else LoadScene(name);
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadScene(load.name);
                if (load.op != null) load.op.m_Done = true;
            }
        }

        // Clears the scene (but what DontDestroyOnLoad keeps), runs the builder, then OnLevelWasLoaded to every live script.
        static void LoadScene(string name)
        {
            // A name with no registered builder still loads: the scene is cleared and left empty,
            // and a new name gets a build index at the end of the list. Unity instead refuses,
            // with an error, a scene that is not in the build settings.
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            int index = sceneNames.IndexOf(name);
            foreach (var go in objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_Asset && !go.m_DontDestroyOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            if (scenes.TryGetValue(name, out var builder)) Build(builder);
            Broadcast("OnLevelWasLoaded", false, index);
        }

        // ---- destroy ----

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.IsDead) return;
            switch (obj)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    CollectTree(go, all);
                    foreach (var g in all)
                        foreach (var c in g.components.ToArray())
                            if (c.m_Live)
                            {
                                c.m_Live = false;
                                Call(c, "OnDisable", NoArgs, out _);
                            }
                    foreach (var g in all)
                        foreach (var c in g.components.ToArray())
                            if (c.m_Awoken && !c.m_Destroyed) Call(c, "OnDestroy", NoArgs, out _);
                    foreach (var g in all)
                    {
                        g.m_Destroyed = true;
                        foreach (var c in g.components) c.m_Destroyed = true;
                        objects.Remove(g);
                    }
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                    coroutines.RemoveAll(co => co.m_Owner.IsDead && (co.m_Done = true));
                    invokes.RemoveAll(i => i.owner.IsDead);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    if (comp.m_Live)
                    {
                        comp.m_Live = false;
                        Call(comp, "OnDisable", NoArgs, out _);
                    }
                    if (comp.m_Awoken) Call(comp, "OnDestroy", NoArgs, out _);
                    comp.m_Destroyed = true;
                    comp.m_GameObject.components.Remove(comp);
                    coroutines.RemoveAll(co => co.m_Owner == (object)comp && (co.m_Done = true));
                    invokes.RemoveAll(i => i.owner == (object)comp);
                    break;
                case ScriptableObject so:
                    if (so.m_Live) Call(so, "OnDisable", NoArgs, out _);
                    if (so.m_Awoken) Call(so, "OnDestroy", NoArgs, out _);
                    so.m_Live = false;
                    so.m_Destroyed = true;
                    scriptables.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.m_Children) CollectTree(child.m_GameObject, all);
        }

        internal static List<Object> FindObjects(Type type)
        {
            var list = new List<Object>();
            foreach (var go in objects)
            {
                if (go.IsAsset || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            foreach (var so in scriptables)
                if (!so.m_Asset && type.IsInstanceOfType(so)) list.Add(so);
            return list;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    scriptables.Add(so);
                    Sync(so);
                }
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).m_GameObject;
            GameObject root;
            suspend++;
            try
            {
                root = CloneTree(src, map);
                foreach (var kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
                root.m_Name = src.m_Name + "(Clone)";
                root.transform.localPosition = position ?? src.transform.position;
                root.transform.localRotation = rotation ?? src.transform.rotation;
            }
            finally { suspend--; }
            Refresh(root);
            return original is Component oc ? (Object)map[oc] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer };
            go.m_Active = src.m_Active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = CreateComponent(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cg = CloneTree(child.m_GameObject, map);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        // The fields Instantiate copies: as Unity's serialization, public or [SerializeField] fields of serializable
        // types, not [NonSerialized]; for the engine's own types, all their fields (their native state).
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
                    t == typeof(ScriptableObject) || t == typeof(Transform)) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t.Assembly == engineAssembly) list.Add(f);
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly &&
                             IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == engineAssembly) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Namespace?.StartsWith("System") != true;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy, where Unity's serializer gives a null field of
            // a serializable class a new default instance and a null array or list an empty one.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past depth 7 the value is the source's own object, shared by both copies, where
            // Unity's serializer copies nested classes down to its depth limit of 10.
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 7) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) dict[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return dict;
            }
            if (t.Assembly == engineAssembly && t.IsValueType) return v;
            if (!IsSerializable(t)) return v;
            var copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
