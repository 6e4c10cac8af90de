/*
 * Shows a progress dialog with localized text and starts loading sceneToLoad asynchronously.
 */
using UnityEngine;
using Prime31;

public class secondLoaderController : MonoBehaviour 
{
	public string sceneToLoad;
	string waitText;
	string activityText;

	void Awake()
	{
		// Texts come from PlayerPrefs keys here, whereas firstLoaderController reads them from
		// text assets.
		waitText = PlayerPrefs.GetString("wait");
		activityText = PlayerPrefs.GetString("activity");
	}
	// Use this for initialization
	void Start () 
	{
		EtceteraAndroid.showProgressDialog(activityText, waitText);
		Application.LoadLevelAsync(sceneToLoad);
	}
}
