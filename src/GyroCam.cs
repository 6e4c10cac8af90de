using UnityEngine;



/// <summary>
/// Drives the camera from the device gyroscope through two created parent objects, and falls back
/// to TouchLook when no gyroscope is present.
/// </summary>
public class GyroCam : MonoBehaviour
{
	private bool useGyro;
	public bool isGyroCamEnabled;
	
	private TouchLook touchLook;
	private Gyroscope gyro;
	private Quaternion rotFix;
	public float northOffset = 180.0f;
	
	private bool hasGPS;

	public void Awake()
	{


        hasGPS = SystemInfo.supportsLocationService;




		// The camera's original parent is kept so the new grandparent can be placed back under it
		// and the scene hierarchy stays the same above the camera.
		Transform originalParent = transform.parent;
		
		//create a parent at the same position below camera and apply gyro rotation value to it
		GameObject camParent = new GameObject("GyroCamParent");
		camParent.transform.position = transform.position;
		transform.parent = camParent.transform;

		GameObject camGrandparent = new GameObject("GyroCamGrandParent");
		camGrandparent.transform.position = transform.position;
		camParent.transform.parent = camGrandparent.transform;
		
		//re-parent camGrandparent to original camera parent
		camGrandparent.transform.parent = originalParent;
		
		//check if the device has a gyroscope
		useGyro = SystemInfo.supportsGyroscope && enabled;
		// useGyro is false when this component starts disabled, even on a device that has a
		// gyroscope.
		isGyroCamEnabled = useGyro;
		
		//camera has a gyroscope
		if(useGyro)
		{
			touchLook = GetComponent<TouchLook>();
			gyro = Input.gyro;
			gyro.enabled = true;
			// TouchLook is required on the same object here and in the else branch; without it
			// these lines throw.
			touchLook.enabled = false;

			//rotate parent 90 degrees for world devices :(
			if(Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				// Every orientation branch sets the same values, so the tilt does not depend on
				// screen orientation.
				camParent.transform.eulerAngles = new Vector3(90.0f, 180.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				camParent.transform.eulerAngles = new Vector3(90.0f, 180.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.Portrait)
			{
				camParent.transform.eulerAngles = new Vector3(90.0f, 180.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				camParent.transform.eulerAngles = new Vector3(90.0f, 180.0f, 0.0f);
			}
			//everything else has same axis orientation like iPhone's Landscape Left
			else
			{
				camParent.transform.eulerAngles = new Vector3(90.0f, 180.0f, 0.0f);
			}

			//fix rotation
			if(Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				rotFix = new Quaternion(0.0f, 0.0f, 1.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				rotFix = new Quaternion(0.0f, 0.0f, 1.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.Portrait)
			{
				rotFix = new Quaternion(0.0f, 0.0f, 1.0f, 0.0f);
			}
			else if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				rotFix = new Quaternion(0.0f, 0.0f, 1.0f, 0.0f);
			}
			else
			{
				rotFix = new Quaternion(0.0f, 0.0f, 1.0f, 0.0f);
			}
		}
		//no gyro, no useful for Augmented Reality
		else
		{
			touchLook = GetComponent<TouchLook>();
			touchLook.enabled = true;
			// Without a gyroscope this component disables itself and the camera is driven by touch
			// only.
			this.enabled = false;
		}

		//set a custom offset to the gyro parent, so the camera is fixed
		transform.parent.eulerAngles = new Vector3(
			transform.parent.eulerAngles.x,
			northOffset, //180
			transform.parent.eulerAngles.z);
	}
    void OnEnable()
    {
        // Location is started only when it is not already running or starting, so it is never
        // started twice.
        if (hasGPS)
        {
            if (!((Input.location.status == LocationServiceStatus.Running) ||
                (Input.location.status == LocationServiceStatus.Initializing)))
            {
                Input.location.Start();
            }
        }
    }
    void OnDisable()
    {
        if (hasGPS)
        {
            if (Input.location.status != LocationServiceStatus.Stopped)
            {
                Input.location.Stop();
            }
        }
    }

    public void Update()
    {
		// The camera component is looked up every frame; rotation only applies while it is
		// enabled.
		if(isGyroCamEnabled && useGyro && gameObject.GetComponent<Camera>().enabled)
		{
			//set local rotation of camera to the phone's orientation
			transform.localRotation = GetGyroCamRotation();
		}
	}
	
	public Quaternion GetGyroCamRotation()
	{
		Quaternion rot = Quaternion.identity;
		// The attitude is copied component by component into a new quaternion and then corrected
		// by rotFix.
		rot = new Quaternion(gyro.attitude.x, gyro.attitude.y, gyro.attitude.z, gyro.attitude.w);
		
        //NOTE: this is the only one fix rotation that works on both iOS and Android. DO NOT CHANGE!
        return rot * rotFix;
	}
	
	public void Enable( bool active )
	{
		// Gyro and TouchLook are mutually exclusive: with a gyroscope only the gyro is toggled,
		// otherwise only TouchLook.
		isGyroCamEnabled = useGyro && active;
		touchLook.enabled = !useGyro && active;
	}
}
