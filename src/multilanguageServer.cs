/*
 * Localizes a screen: the header texture is loaded for the system language with an English
 * fallback, and the friends sprite switches to its language variant when the atlas has one. It
 * also hides any progress dialog still showing. Awake reads a country code that defaults to "GB",
 * but only the language decides which assets are used here.
 */
using UnityEngine;
using Prime31;

public class multilanguageServer : MonoBehaviour 
{
	string currentCountry;
	public UITexture headerTex;
	public UISprite friendsSprite;
	Texture headerTexture;

	public UIAtlas mainAtlas;

	TextAsset friendsAsset;
	
	void Awake()
	{
		if (PlayerPrefs.HasKey ("CountryCode"))
		{
			currentCountry = PlayerPrefs.GetString("CountryCode");
		}
		else
		{
			currentCountry = "GB";
		}
		
		// The header always loads from the language's Default folder; the country is not part of
		// this path.
		headerTexture = Resources.Load("Text/" + Application.systemLanguage + "/Default/header") as Texture;
	}

	// Use this for initialization
	void Start ()
	{
		EtceteraAndroid.hideProgressDialog();

		// Looked up by name in Start, which replaces any assigned value; the object has to be
		// active to be found.
		friendsSprite = GameObject.Find("friendsSprite").GetComponent<UISprite>();

		if (headerTexture != null)
		{
			headerTex.mainTexture = headerTexture;
		}
		else
		{
			headerTex.mainTexture = Resources.Load("Text/English/Default/header") as Texture;
		}
		
		//Language Check!
		if (mainAtlas.GetSprite("seekingfriends_" + Application.systemLanguage) != null)
		{
			friendsSprite.spriteName = "seekingfriends_" + Application.systemLanguage;
		
		}
		else if(mainAtlas.GetSprite("seekingfriends_" + Application.systemLanguage) == null)
		{
			friendsSprite.spriteName = "seekingfriends_English";
		}
	}
}
