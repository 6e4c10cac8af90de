/*
 * Orbits the camera around target using EasyTouch gestures. A one-finger drag moves the yaw and
 * pitch targets x and y. Pinches change distance within the zoom range. Update eases the angles
 * with SmoothDamp, clamps them, and places the camera on the orbit. Events are subscribed in
 * OnEnable and removed on disable or destroy.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Orbit Camera touches")]
public class OrbitCamTouches : MonoBehaviour
{	

	public Transform target;
	public float pinchMultiplier = 100f;
	public float zoomMin = 1f;
	public float zoomMax = 20f;
	public float xSpeed = 250.0F;
	public float ySpeed = 120.0F;
	public float xMinLimit = -20.0f;
	public float xMaxLimit = 80.0f;
	public float yMinLimit = -20.0f;
	public float yMaxLimit = 80.0f;
	public float smoothTime = 0.3f;	
	private Vector3 posSmooth = Vector3.zero;
	private float distance = 5.0f;
	private float x = 0.0f;
	private float y = 0.0f;
	private float xSmooth = 0.0f;
	private float ySmooth = 0.0f;
	private float xVelocity = 0.0f;
	private float yVelocity = 0.0f;
	private Quaternion rotation;

	void OnEnable()
	{
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
		
		// This sum equals zoomMax, so each enable starts fully zoomed out: 20 with the defaults.
		distance = zoomMin + ((zoomMax - zoomMin));
		
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		xSmooth = x;
		ySmooth = y;
	}
	
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
	}
	
	void Start() 
	{ 
		if ( GetComponent<Rigidbody>() )
			GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void Update() 
	{
		if ( target )
		{						
			xSmooth = Mathf.SmoothDamp(xSmooth, x, ref xVelocity, smoothTime); 
			ySmooth = Mathf.SmoothDamp(ySmooth, y, ref yVelocity, smoothTime);
			
			xSmooth = ClampAngle(xSmooth, xMinLimit, xMaxLimit);
			ySmooth = ClampAngle(ySmooth, yMinLimit, yMaxLimit);
			
			rotation = Quaternion.Euler(ySmooth, xSmooth, 0);
		
			// The camera sits at twice distance from the target, so the default range of 1 to 20
			// gives 2 to 40 units.
			posSmooth = (rotation * (Vector3.forward * -distance * 2.0f) + target.position);		
						
			// The Lerp factor deltaTime * xSpeed is clamped to 1. At 250 it reaches 1 once a frame
			// takes 0.004 s, so the visible easing comes from SmoothDamp.
			transform.localRotation = Quaternion.Lerp(transform.localRotation, rotation, Time.deltaTime * xSpeed);
			transform.position = Vector3.Lerp(transform.position, posSmooth, Time.deltaTime *xSpeed);
		}
	}
	
	void On_PinchIn(Gesture gesture)
	{
		// Pinching in increases distance and pinching out decreases it. Both are scaled by
		// deltaTime and pinchMultiplier.
		distance += Time.deltaTime * gesture.deltaPinch * pinchMultiplier;
		
		distance = Mathf.Clamp(distance, zoomMin, zoomMax);
	}
	
	void On_PinchOut(Gesture gesture)
	{		
		distance -= Time.deltaTime * gesture.deltaPinch * pinchMultiplier;
		
		distance = Mathf.Clamp(distance, zoomMin, zoomMax);
	}
		
	void On_Drag(Gesture gesture)
	{
		if (gesture.touchCount == 1)
		{
			// The targets are clamped before the drag is added, so x and y can pass their limits
			// until the next drag. ClampAngle in Update still bounds the smoothed values.
			x = Mathf.Clamp(x, xMinLimit, xMaxLimit);
			y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
			y -= gesture.deltaPosition.y * ySpeed * 0.02F;
			x += gesture.deltaPosition.x * xSpeed * 0.02F;
		}
	}

	static float ClampAngle (float angle, float min, float max)
	{	
		if (angle < -360)
			angle += 360;
		
		if (angle > 360)
			angle -= 360;
	
		return Mathf.Clamp (angle, min, max);
	}
}
