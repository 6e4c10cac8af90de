/*
 * Plays the same audio source three times after successive delays when something enters the
 * trigger, and cancels any remaining plays on exit.
 */
using UnityEngine;
using System.Collections;

public class handController : MonoBehaviour {

	public float pauseOne, pauseTwo, pauseThree;
	public AudioSource currentAudio;

	void OnTriggerEnter(Collider other)
	{
		// Each entry starts a new coroutine; StopCoroutine by name stops every one started this
		// way.
		StartCoroutine("PlaySound");
	}

	void OnTriggerExit(Collider other)
	{
		StopCoroutine("PlaySound");
	}

	IEnumerator PlaySound()
	{
		// Delays add up: with 1, 2 and 3 the plays happen at 1, 3 and 6 seconds.
		yield return new WaitForSeconds(pauseOne);
		currentAudio.Play();

		yield return new WaitForSeconds (pauseTwo);
		currentAudio.Play();

		yield return new WaitForSeconds (pauseThree);
		currentAudio.Play();
	}
}
