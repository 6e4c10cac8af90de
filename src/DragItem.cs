/*
 * Lets a finger drag this object across colliders on the movable-surface layer, placing it flat
 * against whichever surface the finger is over. Touch start claims one finger, selects the item,
 * and records the hit surface and the grab offset. Each touch-down event for that finger raycasts
 * again and puts the object at the hit point minus that offset, and touch up releases the finger.
 * A two-finger touch turns dragging off until the two fingers lift. The camera's TouchLook is
 * switched off while a drag is held and back on afterwards.
 */
using UnityEngine;

public class DragItem : MovementItem {

    public Color selectionColor = Color.cyan;
    public bool colorOnSelection = false;
    public LayerMask movableSurfaceLayer;

    Vector3 startPos;
    Vector3 deltaPosition;
    Color startColor;
    GameObject currentSurface;

    /// <summary>
    /// -1 means no finger holds the drag. Only the finger stored here moves the object, so a second
    /// finger touching it is ignored.
    /// </summary>
    int fingerId = -1;

    bool isSubscribed = false;

    TouchLook touchLook;
    /// <summary>
    /// Cleared while a two-finger gesture is active, so the start and move handlers do nothing.
    /// </summary>
    bool drag = true;

#region Unity Method

    /// <summary>
	/// When enabled we register on the touch events.
	/// </summary>
	void OnEnable () {
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
        EasyTouch.On_TouchUp2Fingers += On_TouchUp2Fingers;
    }

	/// <summary>
	/// When disabled we unregister the events
	/// </summary>
	void OnDisable(){
        Unsubscribe();
    }

    void Unsubscribe()
    {
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers;
    }

	void OnDestroy(){
        Unsubscribe();
        // Restores camera look if the object is destroyed mid-drag, because the handlers were just
        // unsubscribed and On_TouchUp will no longer reach it.
        if (drag && touchLook != null && !touchLook.enabled) {
			touchLook.enabled = true;
		}
	}

	#endregion


	void Start () {
        startColor = gameObject.GetComponent<Renderer>().material.color;
        startPos = transform.position;
        touchLook = Camera.main.GetComponent<TouchLook>();
	}

    private void On_TouchStart(Gesture gesture)
    {
        if(gesture.isOverGui == false && drag == true)
        {
            if( gesture.pickedObject == gameObject || (gesture.pickedObject != null && gesture.pickedObject.transform.IsChildOf(transform)))
            {
                // Only the first finger to touch the object claims it.
                if(fingerId == -1)
                {
                    fingerId = gesture.fingerIndex;
                    transform.SetAsLastSibling();
                    SelectItem selectItem = GetComponent<SelectItem>();
                    if (selectItem != null)
                    {
                        selectItem.Select();
                    }
                    if(colorOnSelection)
                    {
                        gameObject.GetComponent<Renderer>().material.color = selectionColor;
                    }
                    if (touchLook != null && touchLook.enabled)
                    {
                        touchLook.enabled = false;
                    }
                    // save the current surface and the offset on collider impact from the object position
                    Ray ray = Camera.main.ScreenPointToRay(gesture.position);
                    RaycastHit hit;
                    // The offset runs from the object's pivot to where the ray hits the surface.
                    // For example, a hit at (1,2,5) with the object at (0.5,2,5) stores (0.5,0,0),
                    // so the grab point stays under the finger. If nothing on the layer is hit,
                    // the previous surface and offset are kept.
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, (int)movableSurfaceLayer))
                    {
                        currentSurface = hit.collider.gameObject;
                        deltaPosition = hit.point - transform.position;
                    }
                }
            }
        }
    }

    private void On_TouchDown(Gesture gesture)
    {
        if(fingerId == gesture.fingerIndex && drag == true && gesture.isOverGui == false)
        {
            // The picked object must still be this object or one of its children, so the object
            // stops following a finger that slides off it.
            if( gesture.pickedObject == gameObject || (gesture.pickedObject != null && gesture.pickedObject.transform.IsChildOf(transform)))
            {
                Ray ray = Camera.main.ScreenPointToRay(gesture.position);
                RaycastHit hit;
                if(Physics.Raycast(ray, out hit, Mathf.Infinity, movableSurfaceLayer.value) )
                {
                    // if the wall has change 
                    if(currentSurface != hit.collider.gameObject)
                    {
                        currentSurface = hit.collider.gameObject;
                        // we remove the offset
                        deltaPosition = Vector3.zero;
                        // we save the z value
                        float zAngle = transform.eulerAngles.z;
                        // we align the photo with the surface
                        transform.forward = hit.collider.transform.forward;
                        // we set back the up Z
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, zAngle);
                    }
                    // Continuing the example, a later hit at (3,2,5) puts the object at (2.5,2,5).
                    transform.position = hit.point - deltaPosition;
                }
            }
        }
    }

    private void On_TouchUp(Gesture gesture)
    {
        if(fingerId == gesture.fingerIndex)
        {
            // There is no GUI or picked-object check here, so lifting the finger anywhere releases
            // the drag.
            fingerId = -1;
            if (colorOnSelection)
            {
                gameObject.GetComponent<Renderer>().material.color = startColor;
            }
            if (touchLook != null && !touchLook.enabled)
            {
                touchLook.enabled = true;
            }
        }
    }
    
    private void On_TouchStart2Fingers(Gesture gesture)
    {
        // Blocks both drag handlers; a drag already claimed keeps its fingerId until that finger
        // lifts.
        drag = false;
    }

    private void On_TouchUp2Fingers(Gesture gesture)
    {
        drag = true;
    }

}
