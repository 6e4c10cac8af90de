using UnityEngine;

public class ShadowFollower : MonoBehaviour
{
	public GameObject droneController;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Follows the drone's x and z at a fixed height of 0.004, so the shadow stays flat beneath
		// it.
		transform.position = new Vector3 (droneController.transform.position.x, 0.004f, droneController.transform.position.z);
	}
}
