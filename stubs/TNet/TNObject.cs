// Stands in for TNet's TNObject: a networked object's ID and owner. Send writes the call's arguments
// with BinaryExtensions into a Buffer, reads them back and delivers them by Target, in this process.
using System.Reflection;
using TNet;
using UnityEngine;

public class TNObject : MonoBehaviour
{
    int mOwner;
    bool mPersistent;
    System.Collections.Generic.List<CachedFunc> mRFCs;
    internal bool rebuildMethodList = true;

    // Objects nobody created (the scene's own) belong to the channel's host.
    public int ownerID { get { return mOwner != 0 ? mOwner : TNManager.hostID; } }

    public bool isMine { get { return ownerID == TNManager.playerID; } }

    void Awake()
    {
        Session st = Session.current;
        if (st.creatingOwner != 0) mOwner = st.creatingOwner;
    }

    internal void SetOwner(int owner, bool persistent)
    {
        mOwner = owner;
        mPersistent = persistent;
    }

    // The owner left: true when this object goes with it, else it passes to the host.
    internal bool LoseOwner(int owner)
    {
        if (mOwner != owner) return false;
        mOwner = 0;
        return !mPersistent;
    }

    public void Send(int rfcID, Target target, params object[] objs)
    {
        bool inChannel = TNManager.isInChannel;
        bool hosting = TNManager.isHosting;
        bool here = target == Target.All || target == Target.AllSaved || target == Target.Broadcast ||
            (target == Target.Host && hosting);
        bool away = inChannel && !(target == Target.Host && hosting);
        object[] args = Pack(objs);

        if (away) TNManager.Sent(this, rfcID, target, args, target == Target.AllSaved || target == Target.OthersSaved);
        if (here) Execute(rfcID, args);
    }

    // The arguments as they arrive: written into a Buffer and read back (a copy of ReadArray's shared array).
    internal static object[] Pack(object[] objs)
    {
        TNet.Buffer buffer = TNet.Buffer.Create();
        buffer.BeginWriting(false).WriteArray(objs);
        object[] args = buffer.BeginReading().ReadArray();
        buffer.Recycle();
        return args != null ? (object[])args.Clone() : null;
    }

    internal void Execute(int rfcID, object[] args)
    {
        if (mRFCs == null || rebuildMethodList) RebuildMethodList();
        bool found = false;

        foreach (CachedFunc f in mRFCs.ToArray())
        {
            if (f.id != rfcID || (f.obj as Object) == null) continue;
            found = true;
            int count = args != null ? args.Length : 0;
            if (count != f.parameters.Length)
            {
                Debug.LogError("RFC " + rfcID + " (" + f.func.Name + ") expects " + f.parameters.Length + " arguments, got " + count);
                continue;
            }
            try { f.func.Invoke(f.obj, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
            catch (System.ArgumentException e) { Debug.LogError("RFC " + rfcID + " (" + f.func.Name + "): " + e.Message); }
        }
        if (!found) Debug.LogError("Unable to execute function with ID " + rfcID + " on " + name);
    }

    // The [RFC] methods of the scripts on this object and its children that have no TNObject of their own.
    void RebuildMethodList()
    {
        rebuildMethodList = false;
        mRFCs = new System.Collections.Generic.List<CachedFunc>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (Find(mb.transform) != this) continue;
            System.Type type = mb.GetType();
            foreach (MethodInfo m in type.GetMethods(flags)) Add(mb, m);
            for (System.Type t = type.BaseType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                    if (m.IsPrivate) Add(mb, m);
        }
    }

    void Add(MonoBehaviour mb, MethodInfo m)
    {
        RFCAttribute rfc = m.GetCustomAttribute<RFCAttribute>();
        if (rfc == null) return;
        CachedFunc f = new CachedFunc();
        f.id = (byte)rfc.id;
        f.obj = mb;
        f.func = m;
        f.parameters = m.GetParameters();
        mRFCs.Add(f);
    }

    internal static TNObject Find(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            TNObject tno = t.GetComponent<TNObject>();
            if (tno != null) return tno;
        }
        return null;
    }
}
