/*
 * Runs the main menu. On wake it writes a marker image to persistent storage; on start it shows
 * the Android menu, hides any progress dialog, picks localized button sprites, reads localized
 * strings from PlayerPrefs and starts a web request used as a connectivity probe. OnBuy opens a
 * web view only if the probe succeeded, waiting for it through checkConnections when needed. OnTry
 * copies the stored marker into the gallery, and OnAR fades out and then loads the chosen scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;


public class mainMenuController : MonoBehaviour 
{
	TweenAlpha fader;
	string sceneName;
	public Texture2D[] Markers;
	/// <summary>
	/// Probe request created in Start; its error string tells OnBuy whether the network is
	/// reachable.
	/// </summary>
	private WWW www;
	bool isButton;
	string currentCountry;

	public UIAtlas mainAtlas;

	public UISprite playSprite;
	public UISprite playSpriteiOS;
	public UISprite buyTheBookSprite;
	public UISprite tryTheAppSprite;
	public UISprite tryTheAppSpriteiOS;
	public Texture2D androidMarker;

	string websiteAddressText,
	dismissText,
	errorText,
	interneterrorText,
	pageSavedText,
	samplePageText,
	pageSavedTextFull,
	samplePageTextFull,
	savingMarkerText,
	activityText;

	public GameObject iOSMenu,AndroidMenu,arrows;

	int numberName;

	void Awake()
	{
		// Found by name, and GameObject.Find skips inactive objects, so these must be active when
		// Awake runs.
		iOSMenu = GameObject.Find("Scroll View_IOS");
		AndroidMenu = GameObject.Find("Scroll View");
		arrows = GameObject.Find("ArrowsPanel");
		fader = GameObject.FindGameObjectWithTag("fader").GetComponent<TweenAlpha>();

		if (PlayerPrefs.HasKey ("CountryCode"))
		{
			currentCountry = PlayerPrefs.GetString("CountryCode");
		}
		else
		{
			currentCountry = "GB";
		}

		// Writes marker.png, the same path saveImage later copies into the gallery.
		StartCoroutine(saveMarkerToRoot());
	}

	// Use this for initialization
	void Start ()
	{
		// Only the success or failure of this request is used; its body is never read.
		www = new WWW("http://www.google.com");

		AndroidMenu.SetActive(true);
		iOSMenu.SetActive(false);
		arrows.SetActive(true);

		EtceteraAndroid.hideProgressDialog();
		
		//Language Check!
		if (mainAtlas.GetSprite("play_" + Application.systemLanguage) != null)
		{
			// Each button uses the sprite for the system language when the atlas has one and
			// English otherwise; e.g. German looks up play_German.
			playSprite.spriteName = "play_" + Application.systemLanguage;
			playSpriteiOS.spriteName = "play_" + Application.systemLanguage;

		}
		else if(mainAtlas.GetSprite("play_" + Application.systemLanguage) == null)
		{
			playSprite.spriteName = "play_English";
			playSpriteiOS.spriteName = "play_English";
		}

		if (mainAtlas.GetSprite("buythebook_" + Application.systemLanguage) != null)
		{
			buyTheBookSprite.spriteName = "buythebook_" + Application.systemLanguage;
		}
		else if(mainAtlas.GetSprite("buythebook_" + Application.systemLanguage) == null)
		{
			buyTheBookSprite.spriteName = "buythebook_English";
		}

		if (mainAtlas.GetSprite("trytheapp_" + Application.systemLanguage) != null)
		{
			tryTheAppSprite.spriteName = "trytheapp_" + Application.systemLanguage;
			tryTheAppSpriteiOS.spriteName = "trytheapp_" + Application.systemLanguage;
		}
		else if(mainAtlas.GetSprite("trytheapp_" + Application.systemLanguage) == null)
		{
			tryTheAppSprite.spriteName = "trytheapp_English";
			tryTheAppSpriteiOS.spriteName = "trytheapp_English";
		}
		
		// A missing key returns an empty string, and an empty websiteaddress makes OnBuy fall back
		// to the built-in page.
		websiteAddressText = PlayerPrefs.GetString("websiteaddress");
		dismissText = PlayerPrefs.GetString("dismiss");
		errorText = PlayerPrefs.GetString("error");
		interneterrorText = PlayerPrefs.GetString("interneterror");
		pageSavedText = PlayerPrefs.GetString("pagesaved");
		samplePageText = PlayerPrefs.GetString("samplepage");
		savingMarkerText = PlayerPrefs.GetString("savingmarker");
		activityText = PlayerPrefs.GetString("activity");
	}

	public void OnBuy()
	{
		// If the probe failed, an alert is shown instead of the page; a stored address wins over
		// the built-in page. A probe still running is waited for first.
		if (!www.isDone)
		{
			// The probe is still in flight, so the choice moves into checkConnections, which waits
			// for the request and then makes the same three-way choice.
			StartCoroutine(checkConnections());
		}
		else if (!string.IsNullOrEmpty(www.error))
		{
			// A failed probe shows an alert instead of opening any page.
			EtceteraAndroid.showAlert(errorText, interneterrorText, dismissText);
		}
		else if (!string.IsNullOrEmpty(websiteAddressText))
		{
			EtceteraAndroid.showWebView(websiteAddressText);
		}
		else
		{
			// Open the book's webpage
			EtceteraAndroid.showWebView("http://www.bookpublisher.example");
		}
	} 
	
	public void OnTry()
	{
		StartCoroutine(saveImage());
	}

	public void OnAR(string value)
	{
		sceneName = value;
		OnFade();
	}

	void OnFade()
	{
		fader.PlayReverse();
		fader.callWhenFinished = "OnLoadScene";
		fader.eventReceiver = gameObject;
	}

	void OnLoadScene()
	{
		Debug.Log("Loading Scene " + sceneName);
		Application.LoadLevel(sceneName);
	}

	IEnumerator checkConnections()
	{
		// Yielding a WWW resumes the coroutine once the request has finished.
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			EtceteraAndroid.showAlert(errorText, interneterrorText, dismissText);
			yield return new WaitForSeconds(0.0f);
		}
		else if (!string.IsNullOrEmpty(websiteAddressText))
		{
			EtceteraAndroid.showWebView(websiteAddressText);
		}
		else
		{
			// Open the book's webpage
			EtceteraAndroid.showWebView("http://www.bookpublisher.example");
		}
	}

	IEnumerator saveImage()
	{		
		yield return new WaitForEndOfFrame();
		// The dialog is shown before the copy and hidden on either outcome; success also shows a
		// confirmation alert, failure only logs.
		EtceteraAndroid.showProgressDialog(activityText, savingMarkerText);
		
		// save to Pictures
		if (EtceteraAndroid.saveImageToGallery(Application.persistentDataPath + "/marker.png", "MyLittlePony.png"))
		{
			EtceteraAndroid.hideProgressDialog();
			EtceteraAndroid.showAlert(pageSavedText,samplePageText, dismissText);
		}
		// failed?
		else
		{
			EtceteraAndroid.hideProgressDialog();
			Debug.Log("NO SAVED!");
		}
	}

	IEnumerator saveImageFull()
	{		
		yield return new WaitForEndOfFrame();
	}

	IEnumerator saveMarkerToRoot()
	{
		yield return new WaitForEndOfFrame();

		// androidMarker has to be a readable texture for EncodeToPNG to work; the write replaces
		// any earlier marker.png.
		byte[] bytes = androidMarker.EncodeToPNG();
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/marker.png", bytes);
	}
}
