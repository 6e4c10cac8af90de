/*
 * Shows a localized instructions image on this object's UITexture, loaded from Resources by system
 * language, saved country code and the object's name, with an English default as fallback.
 */
using UnityEngine;

public class InstructionsLocalizer : MonoBehaviour
{
	UITexture container;
	Texture currentInstructions;
	string currentCountry;


	void Awake()
	{
		container = GetComponent<UITexture> ();
		if (PlayerPrefs.HasKey ("CountryCode"))
		{
			currentCountry = PlayerPrefs.GetString ("CountryCode");
		} 
		else 
		{
			currentCountry = "GB";
		}
	}

	void Start()
	{
		

		currentInstructions = Resources.Load ("Text/Instructions/" 
			+ Application.systemLanguage + "/" + currentCountry + "/" + gameObject.name) as Texture;

		if (currentInstructions != null)
		{
			container.mainTexture = currentInstructions;
		} 
		else 
		{
			// Reached when the language and country path has no texture; if this load also fails,
			// the UITexture keeps its current image.
			currentInstructions = Resources.Load ("Text/Instructions/English/" 
				+ "Default/" + gameObject.name) as Texture;
			if (currentInstructions != null)
			{
				container.mainTexture = currentInstructions;
			}
		}
	}
}
