/*
 * Plain, non-component base class. Its virtual input queries return zero vectors or false, and its
 * button callback subscribe and unsubscribe methods return false until overridden.
 */
using UnityEngine;

public abstract class IInputController {

    public virtual Vector3 GetMoveVector()
    {
        return Vector3.zero;
    }

    public virtual Vector3 GetLookVector() 
    {
        return Vector3.zero;
    }

    public virtual bool GetButton(string buttonName) 
    {
        return false;
    }

    public virtual bool SubscribeButtonCallback(string buttonName, EventDelegate.Callback callback)
    {
        return false;
    }

    public virtual bool UnsubscribeButtonCallback(string buttonName, EventDelegate.Callback callback)
    {
        return false;
    }

}
