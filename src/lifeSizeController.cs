/*
 * Toggles a character between a small and a life-size scale. OnSize flips isZoom, plays a clip and
 * rewrites the walk controller's movement settings. Update then moves the object's scale one step
 * toward plus or minus each frame until its x scale passes the target, swapping which button is
 * shown. A separate check plays a one-shot clip each time the y scale rises above 33.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class lifeSizeController : MonoBehaviour 
{
	public bool isZoom;
	public Vector3 plus,minus;
	private bool isRunning;
	public float speed; 
	public GameObject plusButton,minusButton;
	public GameObject currentObject;

	//AUDIOCONTROLLER
	public AudioSource mainSound;
	public AudioSource pandaIsBig;

	public AudioClip[] growSound;
	public bool isBig;

	public float verticalSpeed;
	public GameObject robotController;
	/// <summary>
	/// Fetched from robotController in Awake; bigSettings and smallSettings write its tuning
	/// fields.
	/// </summary>
	walkController robotWalkController;
	public float walkSpeed = 40.0f;
	public float gravity = 40.0f;
	public float smoothSpeed = 15.9f;
	public float smoothDirection = 2.2f;
	public float speedTrigger = 30.0f;
	public float speedDivision = 36.4f;
	
	void Awake()
	{
		robotWalkController = robotController.GetComponent<walkController>(); 
	}

	// Use this for initialization
	void Start () 
	{
		EtceteraAndroid.hideProgressDialog();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isZoom)
		{
			// Only x is compared, so plus and minus are expected to scale evenly on all axes.
			if(currentObject.transform.localScale.x < plus.x)
			{
				// The scale changes before the coroutine's wait, so each frame's call applies one
				// Slerp step toward plus with a fraction of deltaTime times speed.
				StartCoroutine(PlusRoutine());
				plusButton.SetActive(false);
				minusButton.SetActive(true);
			}
		}
		else
		{
			if(currentObject.transform.localScale.x > minus.x)
			{
				StartCoroutine(MinusRoutine());
				plusButton.SetActive(true);
				minusButton.SetActive(false);
			}
		}

		// isBig latches so the clip plays once on crossing 33 rather than every frame above it;
		// dropping back to 33 or below re-arms it.
		if (currentObject.transform.localScale.y > 33.0f)
		{
			if (isBig == false)
			{
				isBig = true;
				// growSound needs at least three entries: 0 for shrinking, 1 for growing and 2 for
				// the big cue.
				pandaIsBig.PlayOneShot(growSound[2]);
			}
		}
		else
		{
			isBig = false;
		}
	}

	public void OnSize()
	{
		if (isZoom)
		{
			mainSound.PlayOneShot(growSound[0]);
			isZoom = false;
			smallSettings();
		}
		else
		{
			mainSound.PlayOneShot(growSound[1]);
			isZoom = true;
			bigSettings();
		}
	}
	
	IEnumerator PlusRoutine()
	{
		currentObject.transform.localScale = Vector3.Slerp(currentObject.transform.localScale,plus,Time.deltaTime * speed);
		yield return new WaitForSeconds(4.0f);
	}

	IEnumerator MinusRoutine()
	{
		currentObject.transform.localScale = Vector3.Slerp(currentObject.transform.localScale,minus,Time.deltaTime * speed);

		yield return new WaitForSeconds(4.0f);
	}

	void smallSettings()
	{
		robotWalkController.speed = walkSpeed;
		robotWalkController.gravity = gravity;
		robotWalkController.smoothSpeed = smoothSpeed;
		robotWalkController.smoothDirection = smoothDirection;
		robotWalkController.verticalSpeed = verticalSpeed;
		robotWalkController.speedTrigger = speedTrigger;
		robotWalkController.speedDivision = speedDivision;
	}

	void bigSettings()
	{
		// Most values are multiplied by plus.x, e.g. plus.x of 10 turns a walk speed of 40 into
		// 400; verticalSpeed is copied unscaled in both modes.
		robotWalkController.speed = walkSpeed * plus.x;
		robotWalkController.gravity = gravity * plus.x;
		robotWalkController.smoothSpeed = smoothSpeed * plus.x;
		robotWalkController.smoothDirection = smoothDirection * plus.x;
		robotWalkController.verticalSpeed = verticalSpeed;
		robotWalkController.speedTrigger = speedTrigger * plus.x;
		robotWalkController.speedDivision = speedDivision * plus.x;
	}
}
