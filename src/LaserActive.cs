/*
 * Flashes one of three laser objects for half a second when the matching Pressed method is called;
 * all three start hidden.
 */
using UnityEngine;
using System.Collections;

public class LaserActive : MonoBehaviour 
{
	public GameObject lazer1;
	public GameObject lazer2;
	public GameObject lazer3;



	void Awake()
	{
		lazer1.SetActive (false);
		lazer2.SetActive (false);
		lazer3.SetActive (false);
	}


	public void PressedOne ()
	{
		StartCoroutine (FlashLaserOne ());
	}
	public void PressedTwo ()
	{
		StartCoroutine (FlashLaserTwo ());
	}
	public void PressedThree ()
	{
		StartCoroutine (FlashLaserThree ());
	}


	/// <summary>
	/// Pressing again within the half second starts a second coroutine; the earlier one still hides
	/// the laser when its own wait ends.
	/// </summary>
	IEnumerator FlashLaserOne ()
	{
		lazer1.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		lazer1.SetActive (false);
	}
	IEnumerator FlashLaserTwo ()
	{
		lazer2.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		lazer2.SetActive (false);
	}
	IEnumerator FlashLaserThree ()
	{
		lazer3.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		lazer3.SetActive (false);
	}



}
