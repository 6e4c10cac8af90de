using UnityEngine;

public class DeleteItem : MovementItem {

#region Unity Method

	/// <summary>
	/// When enabled we register on the long tap event.
	/// </summary>
	void OnEnable () {
        EasyTouch.On_LongTap += Delete;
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
	private void UnsubscribeEvent(){
        EasyTouch.On_LongTap -= Delete;
	}

	#endregion


	// Use this for initialization
	void Start () {
		
	}


	#region Event
	/// <summary>
	/// Every item receives each long tap, so only the picked object acts. It is deselected first so
	/// the customize GUI tweens back for its type before the object is destroyed.
	/// </summary>
	void Delete(Gesture gesture){
		if( gesture.pickedObject == gameObject){
            SelectItem selectItem = GetComponent<SelectItem>();
            if (selectItem != null) {
                if (selectItem.isSelected) {
                    selectItem.Deselect();
                }
            }
            Destroy(gameObject);
		}
	}
    #endregion

}
