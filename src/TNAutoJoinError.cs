using UnityEngine;

/// <summary>
/// This script shows the auto-join error message on the attached TextMesh.
/// </summary>

[RequireComponent(typeof(TextMesh))]
public class TNAutoJoinError : MonoBehaviour
{
	void AutoJoinError (string message)
	{
		TextMesh tm = GetComponent<TextMesh>();
		// Overwrites the whole TextMesh text on every call.
		tm.text = message;
	}
}
