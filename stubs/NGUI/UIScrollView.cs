// Stand-in for NGUI's UIScrollView (UI library): moves its contents inside its panel; the panel's
// clip region stays in place (clipOffset makes up for the move) and wrap contents re-place their
// items.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;
    /// <summary>The centring script of the contents (it registers itself when enabled).</summary>
    public UICenterOnChild centerOnChild;

    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
        UIWrapContent[] wraps = GetComponentsInChildren<UIWrapContent>();
        for (int i = 0; i < wraps.Length; ++i) wraps[i].WrapContent();
    }

    /// <summary>The world point the view is centred on: the centre of the panel's clip region.</summary>
    internal Vector3 viewCenter
    {
        get
        {
            if (panel == null) return transform.parent != null ? transform.parent.position : Vector3.zero;
            Vector4 r = panel.finalClipRegion;
            return panel.transform.TransformPoint(new Vector3(r.x, r.y, 0f));
        }
    }
}
