// Stand-in for NGUI's UIPanel (UI library): the area that holds widgets, with an alpha and a clip
// region (centre and size in x, y, z, w) shifted by clipOffset when its scroll view moves.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// <summary>The clip region as it stands now: the base region moved by clipOffset.</summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRegion.x + mClipOffset.x, mClipRegion.y + mClipOffset.y, mClipRegion.z, mClipRegion.w); }
    }
}
