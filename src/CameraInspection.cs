/*
 * Flies the camera to a double-tapped MovableItem and back again on a single tap off the UI.
 * isInInspectMode and isMoving gate both handlers, so a move cannot be restarted midway. The gyro
 * and touch look stay off until the return move ends.
 */
using UnityEngine;
using System.Collections;

public class CameraInspection : MonoBehaviour {

	public Transform centerCamera;
	GyroCam gyroCam;
	TouchLook touchCam;

	Vector3 startPosition;
	Quaternion startRotation;

	public bool isInInspectMode;

	public bool isMoving;
	public float movementDuration = 1.0f;
	public float itemDistanceMultiplier = 2.0f;

	protected virtual void OnEnable()
	{
		EasyTouch.On_SimpleTap += BackToCenter;
		EasyTouch.On_DoubleTap += DoubleTapGesture;
	}
	
	protected virtual void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	protected virtual void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	private void UnsubscribeEvent()
	{
		EasyTouch.On_SimpleTap -= BackToCenter;
		EasyTouch.On_DoubleTap -= DoubleTapGesture;
	}

	// Use this for initialization
	void Start () {

		gyroCam = GetComponent<GyroCam>();
		touchCam = GetComponent<TouchLook>();
	}

	void DoubleTapGesture( Gesture gesture )
	{
		if (gesture.pickedObject != null && gesture.pickedObject.CompareTag ("MovableItem") && !isInInspectMode && !isMoving) 
		{
			isInInspectMode = true;

			if( gyroCam.enabled )
			{
				// Stores the reverse of the current view direction, because MoveCamera faces along
				// the negated destination forward. Returning to centerCamera therefore restores
				// this exact view.
				centerCamera.rotation = Quaternion.LookRotation( -gyroCam.transform.forward );
			}
			else if( touchCam.enabled )
			{
				centerCamera.rotation = Quaternion.LookRotation( -touchCam.transform.forward );
			}

			gyroCam.Enable( false );
			StartCoroutine(MoveCamera( gesture.pickedObject.transform ));
		}

	}

	public void BackToCenter( Gesture gesture )
	{
		if (!gesture.IsOverUIElement() && isInInspectMode && !isMoving) 
		{
			isInInspectMode = false;
			StartCoroutine(MoveCamera (centerCamera));
		}
	}

	IEnumerator MoveCamera( Transform destination )
	{
		float t = 0;
		Quaternion rot = Quaternion.LookRotation( -destination.forward);

		startRotation = transform.rotation;
		startPosition = transform.position;
		
		Vector3 endPosition = destination.position;
		if( isInInspectMode )
		{
			// Stops in front of the item along its forward axis, at a distance scaled by its size.
			// For example, scale (1,1,1) with multiplier 2 gives 1.732 × 2, about 3.46 units.
			endPosition += destination.forward * itemDistanceMultiplier * destination.localScale.magnitude;
		}
		
		isMoving = true;
		while (t < 1.0f) 
		{
			// t grows by frame time divided by movementDuration, so the move takes about that many
			// seconds. Lerp and Slerp clamp t, so the final frame lands exactly on the end pose.
			t += Time.deltaTime / movementDuration;
			transform.position = Vector3.Lerp (startPosition, endPosition, t);
			transform.rotation = Quaternion.Slerp(startRotation, rot, t);
			yield return null;
		}

		isMoving = false;

		if( !isInInspectMode )
		{
			gyroCam.Enable( true );
		}
	}
}
