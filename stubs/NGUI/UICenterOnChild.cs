// Stand-in for NGUI's UICenterOnChild (UI library): moves the scroll view so that the child nearest
// the view's centre sits on it, and tells onCenter which child that is.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    protected virtual void OnEnable()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null) sv.centerOnChild = this;
    }

    protected virtual void Start()
    {
        Recenter();
    }

    public void Recenter()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv == null) return;
        UIWrapContent wrap = GetComponent<UIWrapContent>();
        if (wrap != null) wrap.EnsureInit();

        Vector3 center = sv.viewCenter;
        Transform closest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (t.position - center).sqrMagnitude;
            if (d < best) { best = d; closest = t; }
        }
        CenterOn(sv, closest, center);
    }

    public void CenterOn(Transform target)
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null) CenterOn(sv, target, sv.viewCenter);
    }

    void CenterOn(UIScrollView sv, Transform target, Vector3 center)
    {
        if (target == null) return;
        // The move is in the scroll view's parent space, along its movement axis only.
        Transform space = sv.transform.parent;
        Vector3 offset = space != null ? space.InverseTransformPoint(center) - space.InverseTransformPoint(target.position)
            : center - target.position;
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f; else offset.x = 0f;
        offset.z = 0f;
        sv.MoveRelative(offset);
        mCenteredObject = target.gameObject;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
