/*
 * Rotates the currently selected item by the twist gesture's angle about the local axis chosen by
 * rotationAxis. Like PinchItem, it reacts only when SelectItem.selectedItem is this object's
 * SelectItem and the gesture is not over GUI.
 */
using UnityEngine;

public class TwistItem : MovementItem {


    public E_BlockedAxis rotationAxis = E_BlockedAxis.X;

#region Unity Method

    /// <summary>
	/// When enabled we register on the events.
	/// </summary>
	void OnEnable () {
		EasyTouch.On_Twist += On_Twist;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable(){
		UnsubscribeEvent();	
	}


	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy(){
		UnsubscribeEvent();
    }

    #endregion

    #region Event Subscribe
    /// <summary>
    /// Unsubscribe the event
    /// </summary>
    void UnsubscribeEvent(){
	    EasyTouch.On_Twist -= On_Twist;
	}
	#endregion

    private void On_Twist(Gesture gesture)
    {
        if(gesture.isOverGui == false)
        {
            if(SelectItem.selectedItem != null && SelectItem.selectedItem == gameObject.GetComponent<SelectItem>())
            {
                // Rotate works in local space here. A single axis turns opposite to the twist:
                // twistAngle 10 with Y gives -10 degrees about Y, while NONE turns all three axes
                // by +10 together.
                switch (rotationAxis)
                {
                    case (E_BlockedAxis.X):
                        transform.Rotate(new Vector3(-gesture.twistAngle, 0, 0));
                        break;
                    case (E_BlockedAxis.Y):
                        transform.Rotate(new Vector3(0, -gesture.twistAngle, 0));
                        break;
                    case (E_BlockedAxis.Z):
                        transform.Rotate(new Vector3(0, 0, -gesture.twistAngle));
                        break;
                    case (E_BlockedAxis.NONE):
                        transform.Rotate(new Vector3(gesture.twistAngle, gesture.twistAngle, gesture.twistAngle));
                        break;
                }          
            }
        }
    }

}
