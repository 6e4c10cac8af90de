/*
 * Keeps this object alive across scene loads once its Start has run.
 */
using UnityEngine;

public class NoDestroy : MonoBehaviour
{

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}

}
