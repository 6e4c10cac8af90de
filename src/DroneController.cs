/*
 * Flies a drone model with two NGUI joysticks through Rigidbody forces. Start enables the model
 * chosen by the drone PlayerPrefs value. ToggleEngine starts or stops the engine, which switches
 * gravity and drag and sets the target spin speeds. Update eases the spin speeds toward those
 * targets and applies altitude and movement input only while the engine is on. It also runs the
 * return-to-base flight that BackToBase sets up; when that flight ends within 1 unit of the base,
 * Update stops the engine and resets the buttons and tweens.
 */
using UnityEngine;

public class DroneController : MonoBehaviour
{

    public GameObject[] drone;
    int activateDrone;

    BoxCollider droneCollider;

    public GameObject[] helix;
    public float elevationSpeed;
    public float movementSpeed;
    public float rotationSpeed;
    public float angularRollLimit = 30f;
    public NGUIJoystick leftJoystick;
    public NGUIJoystick rigthJoystick;

    public Transform basement;
    public Transform body;

    // Maxim angular velocity of the helicopter's engine
    public float helixAngularSpeed;
    // Maxim angular velocity of the helicopter's rotor        
    public float rotorAngularSpeed;  

    float returnMovementSpeed = .01f;

    // Target angular velocity of the helicopter's helix. Use this value to fade helix speed to the targetHelixAngularSpeed
    float targetHelixAngularSpeed;
    float currentHelixAngularSpeed;

    // Target angular velocity of the helicopter's rotor. Use this value to fade helix speed to the targetHelixAngularSpeed
    float targetRotorAngularSpeed;
    float currentRotorAngularSpeed;

    float helixAngularSpeedVel;     
    float rotorAngularSpeedVel; 

    bool isReturning;
    float returnSpeed;  
    Vector3 startReturnPosition;
    Quaternion startOrientation;       
    Quaternion endOrientation;          

    public AudioSource droneSound;
    public GameObject takeOffButton;
    public GameObject landButton;

    public float distance;

    bool isLanded;
    bool isLow = true;
    public float highTarget;
    public float lowTarget;
    bool isHigh;
    public TweenPosition controller;
    public TweenAlpha playButton;

    void Awake()
    {
        // A missing key reads as 0; the value must be a valid index into drone.
        activateDrone = PlayerPrefs.GetInt("drone");
    }

    void Start()
    {
        drone[activateDrone].SetActive(true);
        droneCollider = gameObject.GetComponent<BoxCollider>();
        helix = GameObject.FindGameObjectsWithTag("helix");
        // Cases 0 to 2 set the same collider size; any other index keeps the size already on the
        // component.
        switch (activateDrone)
        {
            case 0:
                droneCollider.size = new Vector3(0.6016151f, 0.5175232f, 0.5308604f);
                break;
            case 1:
                droneCollider.size = new Vector3(0.6016151f, 0.5175232f, 0.5308604f);
                break;
            case 2:
                droneCollider.size = new Vector3(0.6016151f, 0.5175232f, 0.5308604f);
                break;
        }
    }

    void Update()
    {
        distance = Vector3.Distance(basement.position, transform.position);

        // isLanded is set only by BackToBase, so this branch runs once after a return, not after a
        // manual stop.
        if (distance < 1.0f && isLanded)
        {
            takeOffButton.SetActive(true);
            landButton.SetActive(false);
            droneSound.Stop();
            targetHelixAngularSpeed = 0;
            isLanded = false;
            StopEngine();
            Debug.Log("LANDED");
            landButton.GetComponent<Collider>().enabled = true;
            takeOffButton.SetActive(true);
            landButton.SetActive(false);
            isLow = true;
            controller.PlayReverse();
            playButton.PlayReverse();
        }

        // Two thresholds with a flag each give hysteresis: isHigh sets above highTarget, isLow
        // sets below lowTarget, and between them neither changes.
        if (gameObject.transform.localPosition.y > highTarget && !isHigh)
        {
            isHigh = true;
            isLow = false;
        }
        else if (gameObject.transform.localPosition.y < lowTarget && !isLow)
        {
            isLow = true;
            isHigh = false;
        }


        // SmoothDamp with a 1 second smooth time eases the speeds, so the rotors spin up and down
        // gradually.
        currentHelixAngularSpeed = Mathf.SmoothDamp(currentHelixAngularSpeed, targetHelixAngularSpeed, ref helixAngularSpeedVel, 1.0f);
        currentRotorAngularSpeed = Mathf.SmoothDamp(currentRotorAngularSpeed, targetRotorAngularSpeed, ref rotorAngularSpeedVel, 1.0f);

        if (isReturning)
        {
            if (transform.position != basement.position)
            {
                // returnSpeed grows by 0.01 per frame, so the flight takes 100 frames. Lerp clamps
                // t at 1, so the position then equals the base and the else branch ends the
                // return. The rotation stops changing once t reaches 1.
                transform.position = Vector3.Lerp(startReturnPosition, basement.position, returnSpeed);
                if (returnSpeed < 1.0f)
                    transform.rotation = Quaternion.Lerp(startOrientation, endOrientation, returnSpeed);
                returnSpeed += returnMovementSpeed;
            }
            else
            {
                // At the base the return is over, so physics alone holds the drone there.
                isReturning = false;
            }
        }

        // A zero target speed means the engine is off, so joystick input and rotor spin are
        // ignored.
        if (targetHelixAngularSpeed != 0)
        {
            //value of Y axis
            float vertical = leftJoystick.position.y;

            if (vertical != 0)
            {
                ControlAltitude(this.transform, vertical);
            }

            //value of x and y axis
            float rightVertical = rigthJoystick.position.y;
            float rightHorizontal = rigthJoystick.position.x;

            //Control verical and horizonal movement based on the right joystick axises
            ControlMovement(this.transform, new Vector3(rightHorizontal, 0, rightVertical));

            foreach (GameObject rotor in helix)
            {
                rotor.transform.Rotate(new Vector3(0, -currentHelixAngularSpeed * Time.deltaTime, 0));
            }
        }
    }

    // Управление высотой полета
    // altitude =  -1 .. 1  (опускание..подъем)
    //
    public void ControlAltitude(Transform helicopter, float vertical)
    {
        // Both branches apply up times elevationSpeed times vertical: vertical -0.5 with
        // elevationSpeed 10 gives -up times 5, a downward push of 5.
        if (vertical > 0)
            GetComponent<Rigidbody>().AddForce(helicopter.up * elevationSpeed * vertical);
        else if (vertical < 0)
            GetComponent<Rigidbody>().AddForce(-helicopter.up * -elevationSpeed * vertical);
    }

    // Управление горизонтальным перемещением
    //
     public void ControlMovement(Transform helicopter, Vector3 move)
    {
        Quaternion bodyOrientation = Quaternion.identity;

        if (move.magnitude != 0)
        {
            //The vector m is the vector move modified to the the orientation of the camara for a better motion controll
            Vector3 m = Camera.main.transform.TransformDirection(move);
            // Dropping y keeps the push horizontal however the camera is tilted; the force is then
            // at most movementSpeed times the stick deflection.
            m.y = 0;
            
            GetComponent<Rigidbody>().AddForce(movementSpeed * m);

            //Rotation of the helocopter in XY axis
            Quaternion target = Quaternion.FromToRotation(Vector3.forward, m);
            helicopter.rotation = Quaternion.Lerp(helicopter.rotation, target, Time.deltaTime * rotationSpeed);

            //Rotation of the helicopter in Z axis
            float zAngle = Vector3.Cross(m, helicopter.forward).y;
            // For a horizontal forward and a unit m, the cross product's y is the sine of the turn
            // still left. At right angles the body rolls the full angularRollLimit, 30 degrees by
            // default, and less as the heading lines up.
            bodyOrientation = Quaternion.Euler(new Vector3(0, 0, zAngle * angularRollLimit));

        }
        // With no input the target is identity, so the body eases back to level.
        body.localRotation = Quaternion.Lerp(body.localRotation, bodyOrientation, Time.deltaTime * rotationSpeed);

        
    }

    #region controlsActions


    //This method is called when TakeOff button is triggered
    public void ToggleEngine()
    {
        // Takeoff also gives one upward push and cancels any return in progress.
        if (targetHelixAngularSpeed == 0)
        {
            takeOffButton.SetActive(false);
            landButton.SetActive(true);
            StartEngine();
            ControlAltitude(this.transform, 1f);
            droneSound.Play();
            isReturning = false;
        }
        else
        {
            takeOffButton.SetActive(true);
            landButton.SetActive(false);
            StopEngine();
            droneSound.Stop();
        }
    }
    #endregion

    #region BasicMotions

    void StartEngine()
    {
        // Speeds are set in turns per second and stored as degrees per second: 2 becomes 720.
        targetHelixAngularSpeed = helixAngularSpeed * 360;
        targetRotorAngularSpeed = rotorAngularSpeed * 360;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().drag = 1;
    }

    void StopEngine()
    {
        targetHelixAngularSpeed = 0;
        targetRotorAngularSpeed = 0;
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().drag = .1f;
    }

    public void BackToBase()
    {
        // With the engine off there is nothing to fly back, so the call is ignored.
        if (targetHelixAngularSpeed == 0) return;
        
        startReturnPosition = transform.position;
        Vector3 dir = basement.position - startReturnPosition;
        dir.y = 0;
        startOrientation = transform.rotation;
        endOrientation = Quaternion.LookRotation(dir);
        returnSpeed = 0;
        isReturning = true;
        isLanded = true;
        // The land button stays unclickable until Update detects the landing and enables it again.
        landButton.GetComponent<Collider>().enabled = false;
    }
    #endregion

}
