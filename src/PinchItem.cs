/*
 * Scales the currently selected item with pinch gestures: it grows on pinch out and shrinks on
 * pinch in, within bounds set from its starting scale. Start records the scale, the min and max
 * bounds and per-axis start values. Each pinch event then changes every unblocked axis in
 * proportion to its start size, so the item keeps its shape. The item reacts only when the static
 * SelectItem.selectedItem is this object's SelectItem; where the pinch fingers land does not
 * matter.
 */
using UnityEngine;

public class PinchItem : MovementItem {

    /// <summary>
    /// For X and Y, the named axis's start value is left at zero in Start, so its step in the
    /// handlers is zero. Z is held by writing back startScale.z.
    /// </summary>
    public E_BlockedAxis blockedAxis = E_BlockedAxis.NONE;
    /// <summary>
    /// Bounds are multiples of the scale at Start; for example, a start of (2,1,0.2) gives a min of
    /// (1,0.5,0.1) and a max of (3,1.5,0.3).
    /// </summary>
    public float minScaleMultiplier = 0.5f;
    public float maxScaleMultiplier = 1.5f;
    Vector3 startScale;
    Vector3 minScale;
    Vector3 maxScale;
    float startX = 0.0f;
    float startY = 0.0f;
    float startZ = 0.0f;
    /// <summary>
    /// Largest of the unblocked start values. Dividing by it makes the largest axis move by the
    /// full pinch step and the others by their share.
    /// </summary>
    float maxAxis = 0.0f;


#region Unity Method

    /// <summary>
	/// When enabled we register on the events.
	/// </summary>
	void OnEnable () {
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
    }


	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable(){
		UnsubscribeEvent();	
	}

	#endregion


    // Use this for initialization
    void Start () {
        startScale = transform.localScale;
        minScale = startScale * minScaleMultiplier;
        maxScale = startScale * maxScaleMultiplier;

        // For NONE with a start of (2,1,0.2), startX is largest, so maxAxis is 2. When two axes
        // tie for largest, the branch taken still yields that shared value.
        switch (blockedAxis)
        {
            case (E_BlockedAxis.X):
                startY = startScale.y;
                startZ = startScale.z;
                maxAxis = (startY > startZ) ? startY : startZ;
                break;
            case (E_BlockedAxis.Y):
                startX = startScale.x;
                startZ = startScale.z;
                maxAxis = (startX > startZ) ? startX : startZ;
                break;
            case (E_BlockedAxis.Z):
                startX = startScale.x;
                startY = startScale.y;
                maxAxis = (startX > startY) ? startX : startY;
                break;
            case (E_BlockedAxis.NONE):
                startX = startScale.x;
                startY = startScale.y;
                startZ = startScale.z;
                if (startX > startY  && startX > startZ)
                {
                    maxAxis = startX;
                } else if (startY > startZ)
                {
                    maxAxis = startY;
                }
                else
                {
                    maxAxis = startZ;
                }
                break;
        }
    }

    #region Event Subscribe

    /// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy(){
		UnsubscribeEvent();
	}

	
	/// <summary>
	/// Unsubscribe the event
	/// </summary>
	void UnsubscribeEvent(){
    		EasyTouch.On_PinchIn -= On_PinchIn;
            EasyTouch.On_PinchOut -= On_PinchOut;
	}
	#endregion


    // Event
    protected virtual void On_PinchIn(Gesture gesture)
    {
        if (gesture.isOverGui == false)
        {
            // Every PinchItem receives each pinch; this check lets only the selected one react.
            if (SelectItem.selectedItem != null && SelectItem.selectedItem == gameObject.GetComponent<SelectItem>())
            {

                // The step is deltaPinch scaled by frame time; for example, 0.02 s times 50 gives
                // 1. With a start of (2,1,0.2) and maxAxis 2, the axes shrink by 1, 0.5 and 0.1.
                float pinch = Time.deltaTime * gesture.deltaPinch;
                Vector3 scale = transform.localScale;
                switch (blockedAxis)
                {
                    case (E_BlockedAxis.X):
                        scale = new Vector3(scale.x - pinch * (startX / maxAxis), scale.y - pinch * (startY / maxAxis), scale.z - pinch * (startZ / maxAxis));
                        break;
                    case (E_BlockedAxis.Y):
                        scale = new Vector3(scale.x - pinch * (startX / maxAxis), scale.y - pinch * (startY / maxAxis), scale.z - pinch * (startZ / maxAxis));
                        break;
                    case (E_BlockedAxis.Z):
                        scale = new Vector3(scale.x - (pinch * (startX / maxAxis)), scale.y - (pinch * (startY / maxAxis)), startScale.z);
                        break;
                    case (E_BlockedAxis.NONE):
                        scale = new Vector3(scale.x - pinch * (startX / maxAxis), scale.y - pinch * (startY / maxAxis), scale.z - pinch * (startZ / maxAxis));
                        break;
                }
                // Bounds are compared by vector length. When one is crossed, the whole min or max
                // vector replaces the scale, including any blocked axis.
                if (scale.magnitude < minScale.magnitude)
                {
                    scale = minScale;
                }
                else if (scale.magnitude > maxScale.magnitude)
                {
                    scale = maxScale;
                }
                transform.localScale = scale;
            }
        }
    }

    protected virtual void On_PinchOut(Gesture gesture)
    {
        if (gesture.isOverGui == false)
        {
            if (SelectItem.selectedItem != null && SelectItem.selectedItem == gameObject.GetComponent<SelectItem>())
            {
                // Mirrors On_PinchIn, with the step added instead of subtracted.
                float pinch = Time.deltaTime * gesture.deltaPinch;
                Vector3 scale = transform.localScale;
                switch (blockedAxis)
                {
                    case (E_BlockedAxis.X):
                        scale = new Vector3(scale.x + pinch * (startX / maxAxis), scale.y + pinch * (startY / maxAxis), scale.z + pinch * (startZ / maxAxis));
                        break;
                    case (E_BlockedAxis.Y):
                        scale = new Vector3(scale.x + pinch * (startX / maxAxis), scale.y + pinch * (startY / maxAxis), scale.z + pinch * (startZ / maxAxis));
                        break;
                    case (E_BlockedAxis.Z):
                        scale = new Vector3(scale.x + (pinch * (startX / maxAxis)), scale.y + (pinch * (startY / maxAxis)), startScale.z);
                        break;
                    case (E_BlockedAxis.NONE):
                        scale = new Vector3(scale.x + pinch * (startX / maxAxis), scale.y + pinch * (startY / maxAxis), scale.z + pinch * (startZ / maxAxis));
                        break;
                }
                if (scale.magnitude < minScale.magnitude)
                {
                    scale = minScale;
                }
                else if (scale.magnitude > maxScale.magnitude)
                {
                    scale = maxScale;
                }
                transform.localScale = scale;
            }
        }
    }
}
