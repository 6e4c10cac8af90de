using System.Collections;
using UnityEngine;

/// <summary>
/// This script will load into channel and create a new unit in the TNObject prefab.
/// </summary>

public class TNAutoCreate : MonoBehaviour
{
	public GameObject prefab;
	public bool persistent = false;

	/// <summary>
	/// Waits for any channel join to finish before creating the object, then removes this helper so
	/// the object is spawned only once.
	/// </summary>
	IEnumerator Start ()
	{
		while (TNManager.isJoiningChannel) yield return null;
		TNManager.Create(prefab, transform.position, transform.rotation, persistent);
		Destroy(gameObject);
	}
}
