/*
 * Runs the target-collecting loop. LoadGame places the first target and starts the countdown. Each
 * time an object with the configured tag enters this trigger, the current target is destroyed and,
 * while time remains, a new one appears at a random point within the ranges. Targets are found by
 * the name Instantiate gives to clones of a prefab named Cube.
 */
using UnityEngine;

public class Spawner : MonoBehaviour 
{
    public GameObject target;

	[SerializeField]
	public string tagName;

	public float minRangeX;
	public float maxRangeX;

	public float minRangeY;
	public float maxRangeY;

	public float minRangeZ;
	public float maxRangeZ;

	private bool hasSpawned;

	/// <summary>
	/// Shared with Timer, which counts down only while this is true; DroneMenu clears it.
	/// </summary>
	public static bool startTimer;

	public AudioSource destroy;


	void Update()
	{
		if (Timer.timeFinished == false)
		{
			GameObject cube = GameObject.Find ("Cube(Clone)");
			if (cube != null)
			{
				cube.transform.parent = GameObject.Find ("DronesMarker").transform;
			}
		}
	}


	public void LoadGame()
	{
		Instantiate (target, new Vector3(4, 1.5f, -10), Quaternion.identity);
		GameObject.Find ("Cube(Clone)").transform.parent = GameObject.Find ("DronesMarker").transform;
		startTimer = true;
		Timer.time = 60f;

	}
	void OnTriggerEnter(Collider OtherObject)
	{
		if(OtherObject.gameObject != null && OtherObject.gameObject.tag == tagName)
		{
			destroy.Play ();
			Destroy (GameObject.Find("Cube(Clone)"));
			hasSpawned = true;

			if (Timer.timeFinished == false)
			{
				Spawn();
			}
		}
	}
		
	void Spawn()
	{
		if (hasSpawned)
		{
			Vector3 spawnPosition = new Vector3 (Random.Range (minRangeX, maxRangeX), Random.Range (minRangeY, maxRangeY), Random.Range (minRangeZ, maxRangeZ));
			Instantiate (target, spawnPosition, Quaternion.identity);
			hasSpawned = false;
		}
	}

}
