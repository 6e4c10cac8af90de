// Stands in for EasyTouch (touch gesture library): its static gesture events; the host makes the gestures.
using UnityEngine;

/// <summary>
/// No Update reads the screen here, so these events fire only when the host calls Raise; the
/// EasyTouch library polls the touches itself each frame and raises its gesture events on its own.
/// </summary>
public class EasyTouch : MonoBehaviour
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void SimpleTapHandler(Gesture gesture);
    public delegate void DoubleTapHandler(Gesture gesture);
    public delegate void LongTapHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void TwistHandler(Gesture gesture);
    public delegate void TouchStart2FingersHandler(Gesture gesture);
    public delegate void TouchUp2FingersHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event SimpleTapHandler On_SimpleTap;
    public static event DoubleTapHandler On_DoubleTap;
    public static event LongTapHandler On_LongTap;
    public static event DragHandler On_Drag;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event TwistHandler On_Twist;
    public static event TouchStart2FingersHandler On_TouchStart2Fingers;
    public static event TouchUp2FingersHandler On_TouchUp2Fingers;

    public enum EvtType
    {
        On_TouchStart,
        On_TouchDown,
        On_TouchUp,
        On_SimpleTap,
        On_DoubleTap,
        On_LongTap,
        On_Drag,
        On_PinchIn,
        On_PinchOut,
        On_Twist,
        On_TouchStart2Fingers,
        On_TouchUp2Fingers
    }

    // Host hook: a finger makes this gesture on the touch screen. When pickedObject is left null it is
    // found by a raycast from Camera.main through the gesture's position; deltaTime defaults to the frame's.
    public static void Raise(EvtType type, Gesture g)
    {
        if (g.pickedObject == null && Camera.main != null)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(g.position), out hit, Mathf.Infinity))
                g.pickedObject = hit.collider.gameObject;
        }
        if (g.deltaTime == 0f)
            g.deltaTime = Time.deltaTime;

        switch (type)
        {
            case EvtType.On_TouchStart: if (On_TouchStart != null) On_TouchStart(g); break;
            case EvtType.On_TouchDown: if (On_TouchDown != null) On_TouchDown(g); break;
            case EvtType.On_TouchUp: if (On_TouchUp != null) On_TouchUp(g); break;
            case EvtType.On_SimpleTap: if (On_SimpleTap != null) On_SimpleTap(g); break;
            case EvtType.On_DoubleTap: if (On_DoubleTap != null) On_DoubleTap(g); break;
            case EvtType.On_LongTap: if (On_LongTap != null) On_LongTap(g); break;
            case EvtType.On_Drag: if (On_Drag != null) On_Drag(g); break;
            case EvtType.On_PinchIn: if (On_PinchIn != null) On_PinchIn(g); break;
            case EvtType.On_PinchOut: if (On_PinchOut != null) On_PinchOut(g); break;
            case EvtType.On_Twist: if (On_Twist != null) On_Twist(g); break;
            case EvtType.On_TouchStart2Fingers: if (On_TouchStart2Fingers != null) On_TouchStart2Fingers(g); break;
            case EvtType.On_TouchUp2Fingers: if (On_TouchUp2Fingers != null) On_TouchUp2Fingers(g); break;
        }
    }
}
