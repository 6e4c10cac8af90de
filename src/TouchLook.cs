/*
 * Rotates the object with one-finger drags outside the GUI, and listens for drag events only while
 * enabled.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : MonoBehaviour {
	
	public bool invertX;
	public bool invertY;

	public float sensitivityX = 5.0f;
	public float sensitivityY = 5.0f;
	
	private Vector3 lastMousePosition = Vector3.zero;

	private void OnEnable()
	{
		EasyTouch.On_Drag += MoveCamera;
	}

	private void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	private void OnDestroy()
	{
		UnsubscribeEvent();
	}

	private void UnsubscribeEvent()
	{
		EasyTouch.On_Drag -= MoveCamera;
	}

	
	private void MoveCamera( Gesture gesture )
	{
		if (!gesture.isOverGui && gesture.touchCount == 1) 
		{
			Vector2 inputs = gesture.deltaPosition;
			float rotationX = (inputs.x * sensitivityX * gesture.deltaTime);
            // Without the invert flags the rotation is negated, so dragging right turns left. A 10
            // pixel drag at sensitivity 5 over 0.02 s gives 1 degree.
            rotationX = (invertX) ? rotationX : rotationX * -1.0f;

			float rotationY = (inputs.y * sensitivityY * gesture.deltaTime);
            rotationY = (invertY) ? rotationY : rotationY * -1.0f;
			// A horizontal drag changes yaw (y) and a vertical drag changes pitch (x).
			transform.localEulerAngles = transform.localEulerAngles + new Vector3(
				rotationY,
				rotationX,
				0.0f);
		}
	}

	// Update is called once per frame
	void Update () {

    }
}
