/*
 * When a target-tagged object enters, reveals its first child, moves that child under the Drone
 * object, destroys the target and asks gameController to create another.
 */
using UnityEngine;

public class destroyTarget : MonoBehaviour
{
	private Transform marker;
	private GameObject spawner;

	void Awake()
	{
		marker = GameObject.Find ("Drone").GetComponent<Transform>();
		spawner = GameObject.Find ("gameController");
	}


	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "target")
		{
			other.gameObject.transform.GetChild (0).gameObject.SetActive (true);
			// Reparenting comes before Destroy so the child is not destroyed with the target.
			other.gameObject.transform.GetChild (0).gameObject.transform.parent = marker;
			Destroy (other.gameObject);

			spawner.SendMessage ("CreateTarget");

		}
	}

}
