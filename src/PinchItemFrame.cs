/*
 * Pinch scaling for a framed item that keeps its frame from stretching with it, then resizes the
 * four corner pieces to match. Each handler first detaches the frame if the pinch is over this
 * object or a child. It then lets the base class scale the item, reparents the frame, and sets the
 * corner depths from the new scale.
 */
using UnityEngine;

public class PinchItemFrame : PinchItem {

    public GameObject frame;
    public GameObject frameTopLeft;
    public GameObject frameTopRight;
    public GameObject frameBottomLeft;
    public GameObject frameBottomRight;

    Vector3 scaleFrameTopLeft;
    Vector3 scaleFrameTopRight;
    Vector3 scaleFrameBottomLeft;
    Vector3 scaleFrameBottomRight;

    void Awake()
    {
        scaleFrameTopLeft = frameTopLeft.transform.localScale;
        scaleFrameTopRight = frameTopRight.transform.localScale;
        scaleFrameBottomLeft = frameBottomLeft.transform.localScale;
        scaleFrameBottomRight = frameBottomRight.transform.localScale;
    }

    protected override void On_PinchIn(Gesture gesture)
    {
        if (gesture.isOverGui == false)
        {
            if (gesture.pickedObject == gameObject || (gesture.pickedObject != null && gesture.pickedObject.transform.IsChildOf(transform)))
            {
                // Assigning parent keeps the frame's world transform, so the base scaling leaves
                // it alone. When the pinch is elsewhere but this item is selected, the frame stays
                // attached and scales with it.
                frame.transform.parent = null;
            }
        }
        base.On_PinchIn(gesture);
        frame.transform.parent = transform;
        SetFrameScale();
    }

    protected override void On_PinchOut(Gesture gesture)
    {
        if (gesture.isOverGui == false)
        {
            if (gesture.pickedObject == gameObject || (gesture.pickedObject != null && gesture.pickedObject.transform.IsChildOf(transform)))
            {
                frame.transform.parent = null;
            }
        }
        base.On_PinchOut(gesture);
        frame.transform.parent = transform;
        SetFrameScale();
    }


    /// <summary>
    /// Corner Z scales are the item's scale times 10: top-left and bottom-right follow X, the other
    /// two follow Y. A scale of (1.5,1,0.2) gives 15 and 10.
    /// </summary>
    private void SetFrameScale()
    {
        frameTopLeft.transform.localScale = new Vector3(frameTopLeft.transform.localScale.x, frameTopLeft.transform.localScale.y, transform.localScale.x * 10.0f);
        frameTopRight.transform.localScale = new Vector3(frameTopRight.transform.localScale.x, frameTopRight.transform.localScale.y, transform.localScale.y * 10.0f);
        frameBottomLeft.transform.localScale = new Vector3(frameBottomLeft.transform.localScale.x, frameBottomLeft.transform.localScale.y, transform.localScale.y * 10.0f);
        frameBottomRight.transform.localScale = new Vector3(frameBottomRight.transform.localScale.x, frameBottomRight.transform.localScale.y, transform.localScale.x * 10.0f);
    }
}
