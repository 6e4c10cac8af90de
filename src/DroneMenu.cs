/*
 * Switches the scene between a drone selection menu and one of three drone setups. Awake shows
 * only the menu and records each drone's local position and rotation and each drone camera's local
 * rotation. Each of the three selection methods hides the menu and shows one drone with its own
 * buttons, basement and landing zone. SelectionMenu returns to the menu state and puts drones and
 * cameras back to the recorded values, so it relies on Awake having run first.
 */
using UnityEngine;

public class DroneMenu : MonoBehaviour
{

	public GameObject menuButtons;

	public GameObject gameButtons1;
	public GameObject gameButtons2;
	public GameObject gameButtons3;

	public GameObject drone1;
	public GameObject drone2;
	public GameObject drone3;

	public GameObject drone1Camera;
	public GameObject drone2Camera;
	public GameObject drone3Camera;


	public GameObject basement1;
	public GameObject basement2;
	public GameObject basement3;


	public GameObject landingZone1;
	public GameObject landingZone2;
	public GameObject landingZone3;


	/// <summary>
	/// Snapshots filled in Awake and read back by SelectionMenu; values set in the Inspector are
	/// overwritten.
	/// </summary>
	public Vector3 startPosition1;
	public Quaternion rotation1;
	public Vector3 startPosition2;
	public Quaternion rotation2;
	public Vector3 startPosition3;
	public Quaternion rotation3;

	/// <summary>
	/// These hold the local rotations of the three drone cameras, not of the drones.
	/// </summary>
	public Quaternion drone1Rotation;
	public Quaternion drone2Rotation;
	public Quaternion drone3Rotation;



	// Use this for initialization
	void Awake()
	{
		menuButtons.SetActive (true);

		gameButtons1.SetActive (false);
		gameButtons2.SetActive (false);
		gameButtons3.SetActive (false);

		drone1.SetActive (false);
		drone2.SetActive (false);
		drone3.SetActive (false);
		basement1.SetActive (false);
		basement2.SetActive (false);
		basement3.SetActive (false);

		landingZone1.SetActive (false);
		landingZone2.SetActive (false);
		landingZone3.SetActive (false);


		// The snapshot is taken after the drones are deactivated; inactive objects keep their
		// transforms, so these are the scene's starting poses.
		startPosition1 = drone1.transform.localPosition;
		startPosition2 = drone2.transform.localPosition;
		startPosition3 = drone3.transform.localPosition;

		rotation1 = drone1.transform.localRotation;
		rotation2 = drone2.transform.localRotation;
		rotation3 = drone3.transform.localRotation;

		drone1Rotation = drone1Camera.transform.localRotation;
		drone2Rotation = drone2Camera.transform.localRotation;
		drone3Rotation = drone3Camera.transform.localRotation;
	}

	public void Drone1Selected()
	{
		// Only the chosen drone's objects are turned on; the other two sets stay as Awake or
		// SelectionMenu left them.
		menuButtons.SetActive (false);
		gameButtons1.SetActive (true);

		drone1.SetActive (true);
		basement1.SetActive (true);

		landingZone1.SetActive (true);
	}

	public void Drone2Selected()
	{
		menuButtons.SetActive (false);
		gameButtons2.SetActive (true);

		drone2.SetActive (true);
		basement2.SetActive (true);

		landingZone2.SetActive (true);
	}

	public void Drone3Selected()
	{
		menuButtons.SetActive (false);
		gameButtons3.SetActive (true);

		drone3.SetActive (true);
		basement3.SetActive (true);

		landingZone3.SetActive (true);
	}

	public void SelectionMenu()
	{
		menuButtons.SetActive (true);

		gameButtons1.SetActive (false);
		gameButtons2.SetActive (false);
		gameButtons3.SetActive (false);

		drone1.SetActive (false);
		drone2.SetActive (false);
		drone3.SetActive (false);
		basement1.SetActive (false);
		basement2.SetActive (false);
		basement3.SetActive (false);

		landingZone1.SetActive (false);
		landingZone2.SetActive (false);
		landingZone3.SetActive (false);

		// Positions and rotations go back to the Awake snapshot, so the next selection starts from
		// the same pose whatever the last flight did.
		drone1.transform.localPosition = new Vector3 (startPosition1.x, startPosition1.y, startPosition1.z);
		drone1.transform.localRotation = rotation1;


		drone2.transform.localPosition = new Vector3 (startPosition2.x, startPosition2.y, startPosition2.z);
		drone2.transform.localRotation = rotation2;

		drone3.transform.localPosition = new Vector3 (startPosition3.x, startPosition3.y, startPosition3.z);
		drone3.transform.localRotation = rotation3;


		drone1Camera.transform.localRotation = drone1Rotation;
		drone2Camera.transform.localRotation = drone2Rotation;
		drone3Camera.transform.localRotation = drone3Rotation;


		// Removes the spawned target, found by its clone name, and clears the shared flags that
		// Spawner and Timer read, so no countdown or respawn continues from the menu.
		Destroy (GameObject.Find ("Cube(Clone)"));
		Spawner.startTimer = false;
		Timer.timeFinished = false;
	}
}
