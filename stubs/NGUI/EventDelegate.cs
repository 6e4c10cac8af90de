// Stand-in for NGUI's EventDelegate (UI library): a callback a button or tween runs, given as a
// delegate or as a target script and the name of one of its parameterless methods.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;

    /// <summary>When set, Execute(list) removes this delegate once it has run.</summary>
    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
    public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(mMethodName, flags | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(mTarget, null);
                    return true;
                }
            }
            Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
        }
        return false;
    }

    /// <summary>Runs every delegate of the list in order; the oneShot ones leave the list after running.
    /// A callback may change the list while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                list.RemoveAt(i);
                continue;
            }
            del.Execute();
            if (i >= list.Count || !ReferenceEquals(list[i], del))
            {
                int at = list.IndexOf(del);
                if (at < 0) continue; // removed by its callback: list[i] is the next one
                i = at;
            }
            if (del.oneShot) list.RemoveAt(i);
            else ++i;
        }
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback)
            return mCallback != null ? mCallback.Equals(obj) : false;
        EventDelegate other = obj as EventDelegate;
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;
        if (mCallback != null || other.mCallback != null)
            return mCallback != null && mCallback.Equals(other.mCallback);
        return mTarget == other.mTarget && mMethodName == other.mMethodName;
    }

    public override int GetHashCode()
    {
        return mMethodName != null ? mMethodName.GetHashCode() : 0;
    }

    public override string ToString()
    {
        return mTarget != null ? mTarget.GetType() + "/" + mMethodName : (mMethodName ?? "[delegate]");
    }
}
