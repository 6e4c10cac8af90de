// Stand-in for NGUI's UIWrapContent (UI library): lays its children in a row (or column, after the
// scroll view's movement) itemSize apart and, as the scroll view moves, wraps those that leave
// one end round to the other, telling onInitializeItem(go, wrapIndex, realIndex) for each item
// placed.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public OnInitializeItem onInitializeItem;

    List<Transform> mChildren = new List<Transform>();
    bool mHorizontal = true;
    bool mInit = false;

    protected virtual void Start()
    {
        if (!mInit) SortBasedOnScrollMovement();
    }

    internal void EnsureInit()
    {
        if (!mInit) SortBasedOnScrollMovement();
    }

    /// <summary>Lays the active children out in their order and initialises each.</summary>
    public void SortBasedOnScrollMovement()
    {
        mInit = true;
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        mHorizontal = sv == null || sv.movement == UIScrollView.Movement.Horizontal;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) mChildren.Add(t);
        }
        for (int i = 0; i < mChildren.Count; ++i)
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        Wrap(false);
        for (int i = 0; i < mChildren.Count; ++i) UpdateItem(mChildren[i], i);
    }

    public void WrapContent()
    {
        if (!mInit) SortBasedOnScrollMovement();
        else Wrap(true);
    }

    void Wrap(bool notify)
    {
        if (mChildren.Count == 0 || itemSize <= 0) return;
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        Vector3 center = sv != null ? transform.InverseTransformPoint(sv.viewCenter) : Vector3.zero;
        float extent = itemSize * mChildren.Count * 0.5f;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            if (t == null) continue;
            Vector3 pos = t.localPosition;
            float d = mHorizontal ? pos.x - center.x : pos.y - center.y;
            float shift = 0f;
            while (d + shift < -extent) shift += extent * 2f;
            while (d + shift > extent) shift -= extent * 2f;
            if (shift == 0f) continue;
            if (mHorizontal) pos.x += shift; else pos.y += shift;
            t.localPosition = pos;
            if (notify) UpdateItem(t, i);
        }
    }

    void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = mHorizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize)
            : Mathf.RoundToInt(-item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
