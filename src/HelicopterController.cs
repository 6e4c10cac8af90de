using UnityEngine;

/// <summary>
/// Flies the selected drone. Joystick input becomes Rigidbody forces, rotor spin eases toward a
/// target speed, and BackToBase moves the drone home by interpolation.
/// </summary>
public class HelicopterController : MonoBehaviour
{


	public GameObject[] drone;

	int activateDrone;

	BoxCollider droneCollider;


	#region Bluetooth

	public float elevationSpeed; // Force applied when climbing
	public float movementSpeed; // Force applied for horizontal movement
	public float rotationSpeed; // Rotation speed

	#endregion


	#region Joysticks

	public NGUIJoystick leftJoystick;
	public NGUIJoystick rigthJoystick;

	#endregion




	public Transform basement;


	#region Rotors

	public GameObject[] helix;

	public Transform body; // The helicopter body GameObject is stored here so that we can rotate it without rotating the collider

	public float helixAngularSpeed; // Main horizontal rotor speed in rotations per second
	public float rotorAngularSpeed; // Main vertical rotor speed in rotations per second

	// These members are stored for use in smoothing the rotation rate and extent
	float targetHelixAngularSpeed;
	float currentHelixAngularSpeed = 0f;
	float targetRotorAngularSpeed;
	float currentRotorAngularSpeed = 0f;

	float helixAngularSpeedVel = 0f;
	float rotorAngularSpeedVel = 0f;

	#endregion
	#region Return


	bool isReturning = false;
	float returnMovementSpeed = 0.01f;
	float returnSpeed;

	Vector3 startReturnPosition;

	Quaternion startOrientation;
	Quaternion endOrientation;

	#endregion


	#region Sounds

	public AudioSource haroldSound;
	public AudioSource landSound;

	#endregion

	#region Tutorial

	public GameObject takeOffButton;
	public GameObject landButton;
	public float distance;
	bool isLanded = false;
	public GameObject gameController;

	#endregion

	public TweenAlpha closeButton;


	void Awake()
	{
		// Index of the chosen drone, saved under "drone". GetInt gives 0 when the key is absent,
		// and the value must lie within the drone array.
		activateDrone = PlayerPrefs.GetInt ("drone");
	}

	void Start()
	{
		drone [activateDrone].SetActive (true);

		droneCollider = gameObject.GetComponent<BoxCollider>();

		// FindGameObjectsWithTag returns only active objects, so this must run after the drone
		// above is activated for its rotors to be found.
		helix = GameObject.FindGameObjectsWithTag ("helix");


		// All three indices use the same collider size.
		switch (activateDrone)
		{
		case 0:
			droneCollider.size = new Vector3 (0.6016151f, 0.5175232f, 0.5308604f);
			break;
		case 1:
			droneCollider.size = new Vector3 (0.6016151f, 0.5175232f, 0.5308604f);
			break;
		case 2:
			droneCollider.size = new Vector3 (0.6016151f, 0.5175232f, 0.5308604f);
			break;
		}
	}

	void Update()
	{
		distance = Vector3.Distance (basement.position, transform.position);
		// Being within 1 unit of the base while returning counts as landed. StopEngine clears
		// isReturning, so this block runs once per return.
		if (distance < 1 && isReturning)
		{
			takeOffButton.SetActive (true);
			landButton.SetActive (false);
			takeOffButton.SetActive (true);
			landButton.SetActive (false);
			StopEngine ();
			haroldSound.Stop ();
			landSound.Play ();
			gameController.SendMessage ("ShowRecord");
		}

		// A smooth time of 1 s makes rotor speed ease up and down instead of jumping.
		currentHelixAngularSpeed = Mathf.SmoothDamp (currentHelixAngularSpeed, targetHelixAngularSpeed, ref helixAngularSpeedVel, 1f);
		currentRotorAngularSpeed = Mathf.SmoothDamp (currentRotorAngularSpeed, targetRotorAngularSpeed, ref rotorAngularSpeedVel, 1f);


		// Rotate the helices
		foreach(GameObject rotor in helix)
		{
			rotor.transform.Rotate (new Vector3 (0f, -currentHelixAngularSpeed *Time.deltaTime, 0f));

		}

		//Rotate back to base
		if (isReturning)
		{
			// returnSpeed grows by 0.01 per frame, so the lerp reaches the base after 100 frames.
			// The distance check above can end the return earlier.
			if (transform.position.x != basement.position.x)
			{

				transform.position = Vector3.Lerp (startReturnPosition, basement.position, returnSpeed);


				if (returnSpeed < 1)
				{
					transform.rotation = Quaternion.Lerp (startOrientation, endOrientation, returnSpeed);
				}

				returnSpeed += returnMovementSpeed;

			} 
			else 
			{
				StopEngine ();
				isReturning = false;
			}
		}


		// Move everything; at non-zero rotational speeds
		if (targetHelixAngularSpeed != 0)
		{
			//Take left joystick position
			float vertical = leftJoystick.position.y;

			if (vertical != 0f)
			{
				ControlAltitude(transform, vertical);
			}

			//Take right joystick position
			float y = rigthJoystick.position.y;
			float x = rigthJoystick.position.x;


			// Right stick x and y map to the horizontal x and z plane.
			ControlMovement( transform, new Vector3( x, 0f, y ));

		}

	}


	/// <summary>
	/// Degrees of body roll applied to the cross-product term in ControlMovement.
	/// </summary>
	public float angularRollLimit = 30f; // Max angular roll;

	/// <summary>
	/// Both branches reduce to up * elevationSpeed * vertical, so a negative stick pushes down and
	/// zero adds nothing.
	/// </summary>
	public void ControlAltitude( Transform helicopter, float vertical )
	{
		if(vertical > 0)
			GetComponent<Rigidbody>().AddForce(helicopter.up * elevationSpeed * vertical);
		else if(vertical < 0)
			GetComponent<Rigidbody>().AddForce(-helicopter.up * -elevationSpeed * vertical);
	}

	/// <summary>
	/// Turns stick input into a camera-relative ground direction. The drone is pushed that way and
	/// yaws toward it while the body rolls into the turn.
	/// </summary>
	public void ControlMovement( Transform helicopter, Vector3 move)
	{
		Quaternion targetRotation  = Quaternion.identity;

		// Test whether the helicopter is receiving horizontal movement input
		if (move.magnitude != 0)
		{

			// Move relative to the camera
			var helicopterDirection = Camera.main.transform.TransformDirection( move );
			// Dropping y removes camera tilt, so pushing forward neither climbs nor dives.
			helicopterDirection.y = 0f;

			GetComponent<Rigidbody>().AddForce( movementSpeed * helicopterDirection);

			// Work out the direction to rotate in
			Quaternion directionRotation = Quaternion.FromToRotation(Vector3.forward, helicopterDirection);
			helicopter.rotation = Quaternion.Lerp(helicopter.rotation, directionRotation, Time.deltaTime * rotationSpeed);

			// Apply rotation to body
			float angularRoll = Vector3.Cross(helicopterDirection, helicopter.transform.forward).y;

			// Work out the horizontal rotation
			targetRotation = Quaternion.Euler(new Vector3(0f, 0f, angularRoll * angularRollLimit));

		}

		// Smoothly rotate the body in the X- and Z-axes based upon the current target rotation
		body.transform.localRotation = Quaternion.Lerp(body.transform.localRotation, targetRotation, Time.deltaTime * rotationSpeed);
	}



	// Test for an engine-toggle action

	public void ToggleEngine()
	{
		// Only starts the engine. Landing goes through BackToBase.
		if (targetHelixAngularSpeed == 0)
		{
			takeOffButton.SetActive (false);
			landButton.SetActive (true);
			StartEngine ();
			haroldSound.Play ();

			// Initial kick: up with three times elevationSpeed, plus one diagonal push.
			ControlAltitude (transform, 3f);
			ControlMovement (transform, new Vector3 (1f, 0f, 1f));

			closeButton.PlayReverse ();


		}
	}

	void StartEngine()
	{
		// Speeds are set in rotations per second. For example, 5 becomes 1800 degrees per second.
		targetHelixAngularSpeed = helixAngularSpeed * 360f;
		targetRotorAngularSpeed = rotorAngularSpeed * 360f;
		// No gravity and drag 1 make the drone hover and slow down when the sticks are released.
		// StopEngine restores gravity and lower drag so it falls.
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().drag = 1;
	}

	void StopEngine()
	{
		targetHelixAngularSpeed = 0;
		targetRotorAngularSpeed = 0;
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().drag = 0.1f;
		// Clearing this here ends any return in progress.
		isReturning = false;
	}


	public void BackToBase()
	{
		if (targetHelixAngularSpeed == 0)
		{
			return;
		}
		startReturnPosition = transform.position;
		Vector3 dir = (basement.position - startReturnPosition);
		// Zeroing y makes the drone face the base horizontally without pitching.
		dir.y = 0;

		startOrientation = transform.rotation;
		endOrientation = Quaternion.LookRotation (dir);
		returnSpeed = 0;
		isReturning = true;
	}

}
