/*
 * Alternates two materials between bright and dark textures every half second, with green and red
 * always in opposite phase, without end.
 */
using UnityEngine;
using System.Collections;

public class lightSwitch : MonoBehaviour 
{
	public Material GreenLight;
	public Material RedLight;
	public Texture2D Red;
	public Texture2D DarkRed;
	public Texture2D Green;
	public Texture2D DarkGreen;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(StartLights());
	}

	IEnumerator StartLights()
	{
		GreenLight.mainTexture = Green;
		RedLight.mainTexture = DarkRed;

		yield return new WaitForSeconds(0.5f);

		GreenLight.mainTexture = DarkGreen;
		RedLight.mainTexture = Red;

		yield return new WaitForSeconds(0.5f);

		// Restarts itself as a fresh coroutine to loop; the writes go to the Material objects
		// themselves, so every renderer sharing them changes.
		StartCoroutine(StartLights());
	}
}
