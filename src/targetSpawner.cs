/*
 * Spawns a target at a random spot in a square around the marker, parents it to the marker, and
 * stores the running count as the record.
 */
using UnityEngine;

public class targetSpawner : MonoBehaviour {
	
	public GameObject marker;
	public GameObject target;
	
	public float min = -10;
	public float max = 10;
	/// <summary>
	/// Starts at -1, so the first target brings the count to 0; three calls store a record of 2.
	/// </summary>
	public int targetCount = -1;
	
	public void CreateTarget () {
		
		Vector3 spawnPosition = new Vector3(Random.Range(min, max), 0, Random.Range(min, max));
		GameObject newTarget = Instantiate(target, spawnPosition, Quaternion.identity) as GameObject;
		newTarget.transform.parent = marker.transform;
		targetCount++;
		PlayerPrefs.SetInt("record", targetCount);
		
	}
}
