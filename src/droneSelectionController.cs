/*
 * Drives a selection menu that stores the chosen drone number in PlayerPrefs and starts the game
 * scene, while the other buttons fade the screen out and then load a named scene behind a native
 * progress dialog. Awake resolves the country code, and Start uses it to pick the localized dialog
 * title. OnLoad and OnLoadBack store the target scene and hand control to the fader, which calls
 * OnLoadScene once its reverse tween ends.
 */
using UnityEngine;
using Prime31;

public class droneSelectionController : MonoBehaviour 
{
	public ParticleSystem flare;
	TweenAlpha fader;
	string sceneName;
	TextAsset activityAsset;
	string activityText;
	string currentCountry;

	void Awake()
	{
		fader = GameObject.FindGameObjectWithTag("fader").GetComponent<TweenAlpha>();
		// Falls back to "GB" when no country code has been stored, so the resource path in Start
		// always has a country part.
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
	void Start()
	{
		EtceteraAndroid.hideProgressDialog();

		// Lookup order is language plus country, then the language's Default folder, then English
		// Default; e.g. French with code FR tries Text/French/FR/activity first.
		activityAsset = Resources.Load("Text/" + Application.systemLanguage + "/" + currentCountry + "/activity") as TextAsset;

		if (activityAsset != null)
		{
			activityText = activityAsset.text;
		}
		else if(activityAsset == null)
		{
			activityAsset = Resources.Load("Text/" + Application.systemLanguage + "/Default/activity") as TextAsset;

			if (activityAsset != null)
			{
				activityText = activityAsset.text;
			}
			else if(activityAsset == null)
			{
				activityAsset = Resources.Load("Text/English/Default/activity") as TextAsset;
				activityText = activityAsset.text;
			}
		}
	}
			
	public void OnDroneSelection(string currentDrone)
	{
		// currentDrone must be an integer string; int.Parse throws otherwise, and then nothing is
		// stored or loaded.
		PlayerPrefs.SetInt ("drone", int.Parse(currentDrone));
		Debug.Log ("Drone Number: " + int.Parse (currentDrone) + " Selected");

		Application.LoadLevelAsync("dronesGame");
	}

	public void OnLoad(string value)
	{
		sceneName = value;
		OnFade();
		flare.Stop();
	}

	public void OnLoadBack(string value)
	{
		sceneName = value;
		OnFade();
	}

	void OnFade()
	{
		fader.PlayReverse();
		// The fader calls OnLoadScene on this object by name when the reverse play finishes, so
		// sceneName has to be set before OnFade runs.
		fader.callWhenFinished = "OnLoadScene";
		fader.eventReceiver = gameObject;
	}

	void OnLoadScene()
	{
		// The dialog stays up while the scene loads; scripts such as lifeSizeController hide it in
		// their Start.
		EtceteraAndroid.showProgressDialog(activityText, string.Empty);

		Application.LoadLevel(sceneName);
	}
}
