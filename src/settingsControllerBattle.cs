/*
 * Drives a battle scene's settings menu: buttons start scene loads or coroutines that capture the
 * screen, save the capture to the gallery or attach it to an email, all through the Etcetera
 * Android plugin. Start has to run first, since it reads the localized dialog strings from
 * PlayerPrefs and finds the UI camera and snapshot object the coroutines use. Screenshot.png in
 * the persistent data path is the shared state: OnSnapShot writes it, and the email and gallery
 * coroutines read it. Choosing OK in the confirmation alert, or quitting the app, sends AbortMatch
 * to the game controller.
 */
using UnityEngine;
using System.Collections;


public class settingsControllerBattle : MonoBehaviour {

	private string currentCountry;
	private string sceneToReset;
	private GameObject myImage;
	private Camera uiCamera;
	private WWW www;
	private string filename;
	
	//text
	private string dualmodeText;
	private string okText;
	private string cancelText;
	private string externalStorageDirectory;
	
	/// <summary>
	/// Receives AbortMatch by message; when it is unset, aborting is skipped.
	/// </summary>
	public GameObject gameController;
	
	//alert text
	private string errorText;
	private string dismissText;
	private string attentionText;
	private string activityText;
	private string waitText;
	private string emailText;
	private string currentAppName = "My Little Pony AR Guide";
	
	void OnEnable()
	{
		// Subscribed while enabled so alert button presses reach OnAlertButtonClicked; OnDisable
		// removes the handler again.
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClicked;
    		
	}
	
	void OnDisable()
	{
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertButtonClicked;
	}
	
	void Start () {
		Prime31.EtceteraAndroid.hideProgressDialog();
		externalStorageDirectory = PlayerPrefs.GetString("AndroidPath");
		//get the current scene name
		sceneToReset = Application.loadedLevelName;
		uiCamera = GameObject.FindGameObjectWithTag("NGUICamera").GetComponent<Camera>();
		myImage = GameObject.FindGameObjectWithTag("snapshot");
	
		//get phrases
		waitText = PlayerPrefs.GetString("wait");
		activityText	 = PlayerPrefs.GetString("activity");
		attentionText = PlayerPrefs.GetString("attention");
		dualmodeText = PlayerPrefs.GetString("dualmode");
		okText = PlayerPrefs.GetString("ok");
		cancelText = PlayerPrefs.GetString("cancel");
		dismissText = PlayerPrefs.GetString("dismiss");
		errorText = PlayerPrefs.GetString("error");
		emailText = PlayerPrefs.GetString("email");
		
	}
	
	public void OnHomeMain()
	{
		// Asks for confirmation; the answer comes back through OnAlertButtonClicked as the pressed
		// button's title.
		Prime31.EtceteraAndroid.showAlert(attentionText, dualmodeText, okText, cancelText);
	}
	
	public void ReturnArScene()
	{
		Application.LoadLevel("LifeSize");
	}
	
	void OnHome()
	{
		Application.LoadLevel("01_MainMenu");
	}
	
	public void OnReset()
	{
		Prime31.EtceteraAndroid.showProgressDialog(activityText, waitText);
		Application.LoadLevel(sceneToReset);
	}
	
	public void OnEmail()
	{
		StartCoroutine(OnEmailClicked());
		
		
	}
	
	public void OnDisk()
	{
		StartCoroutine(OnDiskClicked());
	}
	
	public void OnSnapShotSender()
	{
		StartCoroutine(OnSnapShot());
		
	}
	
	IEnumerator OnEmailClicked()
	{
		string DocumentsPath = Application.persistentDataPath;
		
		yield return new WaitForSeconds(.1f);
		
		// Attaches the Screenshot.png written by OnSnapShot, so a capture has to exist first.
		Prime31.EtceteraAndroid.showEmailComposer(string.Empty, currentAppName, emailText + currentAppName, true, DocumentsPath + "/Screenshot.png");
	}
	
	IEnumerator OnDiskClicked()
	{
		string DocumentsPath = Application.persistentDataPath;
		yield return new WaitForSeconds(1f);
		
		Prime31.EtceteraAndroid.showProgressDialog(activityText, waitText);
		yield return new WaitForSeconds(1f);
		
		string imagePath = Application.persistentDataPath + "/Screenshot.png";
		
		
		// Timestamped gallery name; the s specifier writes the seconds without a leading zero.
		filename = string.Format("{0}_{1:dd-MM-yy_HH.mm.s}.png", "MyLittlePonyAR", System.DateTime.Now);
		
		yield return new WaitForEndOfFrame();
		
		// On failure an alert built from the localized strings is shown; the progress dialog is
		// hidden either way.
		if(Prime31.EtceteraAndroid.saveImageToGallery (imagePath, filename))
		{
			Prime31.EtceteraAndroid.hideProgressDialog();
		}else{
			
			Prime31.EtceteraAndroid.showAlert(attentionText, errorText, dismissText);
			Prime31.EtceteraAndroid.hideProgressDialog();
		}
		
		
		
	}
	
	IEnumerator OnSnapShot()
	{
		Prime31.EtceteraAndroid.showProgressDialog(activityText, waitText);
		if (uiCamera != null) {
			// Turning off the UI camera keeps the interface out of the capture; it is turned back
			// on after the file is written.
			uiCamera.enabled = false;
			if (System.IO.File.Exists (Application.persistentDataPath + "/Screenshot.png")){
			System.IO.File.Delete(Application.persistentDataPath + "/Screenshot.png");
			}
			
			// ReadPixels has to run after rendering is done, so the read waits for the end of the
			// frame.
			yield return new WaitForEndOfFrame();
			
			
			// Screen-sized RGB texture without mipmaps; it is destroyed once encoded to PNG.
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
	  
			tex.Apply ();
			
			yield return new WaitForEndOfFrame();
			
			byte[] bytes = tex.EncodeToPNG ();

			Object.Destroy (tex);
			
			System.IO.File.WriteAllBytes (Application.persistentDataPath + "/Screenshot.png", bytes);
			
			yield return new WaitForEndOfFrame();
			uiCamera.enabled = true;
			yield return new WaitForEndOfFrame();
			// Tells the snapshot object the file is ready; OnScreenShot is the name of
			// snapShotLoader's loader coroutine.
			myImage.SendMessage("OnScreenShot");
	  
	  
		}
	}
	
	

	
	public void OnAlertButtonClicked( string buttonTitle )
	{
		// Buttons are told apart by their localized title text, so okText and cancelText have to
		// be read in Start beforehand.
		if( buttonTitle == okText )
		{
			// WaitForSeconds follows scaled time, so restoring a time scale of 1 lets the 1.5
			// second delay run out even if the game was paused.
			Time.timeScale=1;
			StartCoroutine(AbortMatchAfterDelay());
		}
		if( buttonTitle == cancelText )
		{
			Debug.Log( "Canceled" );
		
			}
		
	}
	
	IEnumerator AbortMatchAfterDelay()
	{
	yield return new WaitForSeconds(1.5f);
		if(gameController != null)
		{
			gameController.SendMessage("AbortMatch");
		}
	
	}
	#region on stop over ridden
	#region on quit
	void OnApplicationQuit()
	{
		// Quitting aborts the match the same way the OK button does, but without the delay.
		if(gameController != null)
		{
			gameController.SendMessage("AbortMatch");
		}
	}
	
	void OnApplicationPause()
	{
	}
	#endregion on quit
	#endregion OnApplicationPause
}
