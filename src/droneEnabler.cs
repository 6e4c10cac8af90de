/*
 * Activates the drone chosen by the saved PlayerPrefs index "drone" (0 if it was never saved) and
 * sizes this object's BoxCollider for it.
 */
using UnityEngine;

public class droneEnabler : MonoBehaviour 
{


	public GameObject[] drone;
	int activateDrone;

	BoxCollider droneCollider;


	void Awake()
	{
		activateDrone = PlayerPrefs.GetInt ("drone");
	}

	// Use this for initialization
	void Start () 
	{


		drone [activateDrone].SetActive (true);

		droneCollider = gameObject.GetComponent<BoxCollider>();


		// Cases 0 to 2 all set the same size; any other index leaves the collider size unchanged.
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

}
