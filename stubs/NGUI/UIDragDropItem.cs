// Stand-in for NGUI's UIDragDropItem (UI library): an item the player drags. The event system
// sends OnDragStart and OnDragEnd (the host with UICamera.Notify); on release the item is told the
// surface under the touch (UICamera.hoveredObject). By default it goes back where it was.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    Transform mParent;
    Vector3 mStartPos;
    bool mDragging = false;

    protected virtual void OnDragStart()
    {
        if (mDragging) return;
        mDragging = true;
        mParent = transform.parent;
        mStartPos = transform.localPosition;
        // While dragged, the item can't be hit: the touch finds what lies under it.
        Collider col = GetComponent<Collider>();
        if (col != null) col.enabled = false;
        OnDragDropStart();
    }

    protected virtual void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        Collider col = GetComponent<Collider>();
        if (col != null) col.enabled = true;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart() { }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        transform.parent = mParent;
        transform.localPosition = mStartPos;
    }
}
