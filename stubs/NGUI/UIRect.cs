// Stand-in for NGUI's UIRect (UI library): the base of widgets and panels, with an alpha and an
// anchor target. Nothing is drawn here, so an anchor only records what the rect follows.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    Transform mAnchor;

    public abstract float alpha { get; set; }

    public void SetAnchor(Transform t) { mAnchor = t; }

    public void SetAnchor(GameObject go) { mAnchor = go != null ? go.transform : null; }
}
