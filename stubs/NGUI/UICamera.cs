// Stand-in for NGUI's UICamera (UI library): the event system on a camera. It finds the UI camera
// of a layer and sends event messages (OnClick, OnPress, OnDragStart...) to the object touched.
// The touch screen is a device: the host says what is touched through the hooks below.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The world point of the last hit (where a dragged item was dropped, for example).</summary>
    public static Vector3 lastWorldPosition = Vector3.zero;

    /// <summary>The last raycast hit of the event system.</summary>
    public static RaycastHit lastHit;

    /// <summary>The object under the touch.</summary>
    public static GameObject hoveredObject;

    /// <summary>The UI camera of a layer: the enabled UICamera whose object is on that layer.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        UICamera[] cams = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cams.Length; ++i)
            if (cams[i].enabled && cams[i].gameObject.layer == layer) return cams[i];
        return null;
    }

    // The object a touch began on (pressed or dragged): it gets the rest of that touch's events.
    static GameObject mTouched;

    // The event system's state, with UIButton's and UITweener's current, goes with the engine's.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void HookReset()
    {
        Engine.Resetting += delegate
        {
            lastWorldPosition = Vector3.zero;
            lastHit = new RaycastHit();
            hoveredObject = mTouched = null;
            UIButton.current = null;
            UITweener.current = null;
        };
    }

    /// <summary>Sends an event to an object as the event system does: a message that need not be
    /// received, to an active object that can be touched (its collider, if it has one, enabled),
    /// or to the object whose touch is still going on. Host hook too: the host clicks a button with
    /// Notify(button, "OnClick", null) and presses it with ("OnPress", true) / ("OnPress", false).</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled && go != mTouched) return;
        if ((funcName == "OnPress" && obj is bool && (bool)obj) || funcName == "OnDragStart") mTouched = go;
        else if ((funcName == "OnPress" || funcName == "OnDragEnd") && go == mTouched) mTouched = null;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Host hook: a touch at a screen point. Casts a ray from each enabled camera that has a
    /// UICamera, nearest camera depth first; the first hit becomes hoveredObject, lastHit and
    /// lastWorldPosition. Returns whether anything was hit.</summary>
    public static bool Raycast(Vector3 screenPos)
    {
        UICamera[] cams = FindObjectsOfType<UICamera>();
        System.Array.Sort(cams, (a, b) => Depth(b).CompareTo(Depth(a)));
        for (int i = 0; i < cams.Length; ++i)
        {
            Camera cam = cams[i].GetComponent<Camera>();
            if (!cams[i].enabled || cam == null || !cam.enabled) continue;
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit))
            {
                lastHit = hit;
                lastWorldPosition = hit.point;
                hoveredObject = hit.collider.gameObject;
                return true;
            }
        }
        hoveredObject = null;
        return false;
    }

    static float Depth(UICamera c)
    {
        Camera cam = c.GetComponent<Camera>();
        return cam != null ? cam.depth : 0f;
    }
}
