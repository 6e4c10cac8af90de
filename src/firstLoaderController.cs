/*
 * Shows a native progress dialog with localized title and message, then starts loading sceneToLoad
 * asynchronously. Both texts are read from text assets with the same three-step fallback: language
 * plus country, the language's Default folder, then English Default. The country code comes from
 * PlayerPrefs in Awake and defaults to "GB".
 */
using UnityEngine;
using Prime31;

public class firstLoaderController : MonoBehaviour 
{
	public string sceneToLoad;
	TextAsset loading;
	string loadingText;
	TextAsset activity;
	string activityText;
	string currentCountry;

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
	}

	// Use this for initialization
	void Start () 
	{
		loading = Resources.Load("Text/" + Application.systemLanguage + "/" + currentCountry + "/wait") as TextAsset;

		if (loading != null)
		{
			loadingText = loading.text;
		}
		else if(loading == null)
		{
			loading = Resources.Load("Text/" + Application.systemLanguage + "/Default/wait") as TextAsset;
			if (loading != null)
			{
				loadingText = loading.text;
			}
			else if(loading == null)
			{
				// The last fallback expects the English asset to exist; if it is missing, reading
				// its text throws and the scene load never starts.
				loading = Resources.Load("Text/English/Default/wait") as TextAsset;
				loadingText = loading.text;
			}
		}

		activity = Resources.Load("Text/" + Application.systemLanguage + "/" + currentCountry + "/activity") as TextAsset;

		if (activity != null)
		{
			activityText = activity.text;
		}
		else if(activity == null)
		{
			activity = Resources.Load("Text/" + Application.systemLanguage + "/Default/activity") as TextAsset;
			if (activity != null)
			{
				activityText = activity.text;
			}
			else if(activity == null)
			{
				activity = Resources.Load("Text/English/Default/activity") as TextAsset;
				activityText = activity.text;
			}
		}

		// activityText becomes the dialog title and loadingText its message.
		EtceteraAndroid.showProgressDialog(activityText, loadingText);
		Application.LoadLevelAsync(sceneToLoad);
	}
}
