/*
 * Runs an in-scene toolbar for fade-and-navigate buttons, reloading the current scene, and
 * screenshot capture with email and gallery save. Each OnFade variant points the fader's finish
 * callback at a navigation method that loads a fixed scene. OnSnapShotSender writes Screenshot.png
 * to persistent storage with the UI camera hidden, then sends OnScreenShot to the snapshot object.
 * OnEmail and OnDisk attach or copy that same file, so they rely on a capture having been written
 * first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

using Prime31;

public class settingsController : MonoBehaviour 
{
	/// <summary>
	/// Set in Start to the loaded level's name, so OnReset reloads the scene this script is in.
	/// </summary>
	string sceneToReset; 
	GameObject myImage;
	private Camera uiCamera;
	WWW www;
	string filename;
	string externalStorageDirectory;


	string errorText,
	dismissText,
	attentionText,
	currentCountry,
	activityText,
	waitText,
	emailText;
	
	TweenAlpha fader;

	/// <summary>
	/// Used as the email subject and appended to the email body text.
	/// </summary>
	string currentAppName = "My Little Pony AR Guide"; 

	void Awake()
	{
		fader = GameObject.FindGameObjectWithTag("fader").GetComponent<TweenAlpha>();
	}

	// Use this for initialization
	void Start () 
	{
		EtceteraAndroid.hideProgressDialog();

		externalStorageDirectory = PlayerPrefs.GetString("AndroidPath");
		sceneToReset = Application.loadedLevelName;
		// An object tagged GUICamera has to exist, or GetComponent is called on null and throws.
		uiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
		myImage = GameObject.FindGameObjectWithTag("snapshot");
		
		
		dismissText = PlayerPrefs.GetString("dismiss");
		errorText = PlayerPrefs.GetString("error");
		attentionText = PlayerPrefs.GetString("attention");
		waitText = PlayerPrefs.GetString("wait");
		activityText = PlayerPrefs.GetString("activity");
		emailText = PlayerPrefs.GetString("email");
	}
	
	/// <summary>
	/// Public entry the fader calls by name when OnFade finishes; it forwards to OnHome.
	/// </summary>
	public void OnHomeMain()
	{
		OnHome();
	}
	
	void OnBack()
	{
		Application.LoadLevelAsync("ARMenu");
	}

	void OnBackBuild()
	{
		Application.LoadLevelAsync("MainMenu");
	}

	public void OnBackARMenu()
	{
		Application.LoadLevelAsync("ARMenu");
	}

	public void OnBackLifeSize()
	{
		Application.LoadLevelAsync("LifeSize");
	}

	void OnHome()
	{
		Application.LoadLevel("0_MainMenu");
	}
	
	public void OnFade()
	{
		fader.PlayReverse();
		// The fade variants differ only in the method the fader invokes when the reverse tween
		// ends: OnHomeMain, OnBack, OnBackBuild or OnBackLifeSize.
		fader.callWhenFinished = "OnHomeMain";
		fader.eventReceiver = gameObject;
	}

	public void OnFadeBack()
	{
		fader.PlayReverse();
		fader.callWhenFinished = "OnBack";
		fader.eventReceiver = gameObject;
	}

	public void OnFadeBackBuild()
	{
		fader.PlayReverse();
		fader.callWhenFinished = "OnBackBuild";
		fader.eventReceiver = gameObject;
	}

	public void OnFadeBackLifeSize()
	{
		fader.PlayReverse();
		fader.callWhenFinished = "OnBackLifeSize";
		fader.eventReceiver = gameObject;
	}
	
	public void OnReset()
	{
		// The dialog is shown before the synchronous reload and stays up until the reloaded
		// scene's Start hides it.
		EtceteraAndroid.showProgressDialog(activityText, waitText);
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
		
		yield return new WaitForSeconds(0.1f);
		
		// Attaches Screenshot.png from persistent storage, the file OnSnapShot writes.
		EtceteraAndroid.showEmailComposer(string.Empty, currentAppName, emailText + currentAppName, true, DocumentsPath + "/Screenshot.png");
	}
	
	IEnumerator OnDiskClicked()
	{
		string DocumentsPath = Application.persistentDataPath;
		
		yield return new WaitForSeconds(1.0f);
		
		EtceteraAndroid.showProgressDialog(activityText, waitText);
		
		yield return new WaitForSeconds(1.0f);

		string imagePath = Application.persistentDataPath + "/Screenshot.png";
		// The pattern gives day-month-year and hours.minutes.seconds, with seconds unpadded
		// because of "s", so captures in different seconds get different names.
		filename = string.Format("{0}_{1:dd-MM-yy_HH.mm.s}.png","MyLittlePonyAR", System.DateTime.Now);
		
		yield return new WaitForEndOfFrame();
		
		// On failure an alert is shown and the dialog is hidden; on success only the dialog is
		// hidden.
		if(EtceteraAndroid.saveImageToGallery (imagePath, filename))
		{
			EtceteraAndroid.hideProgressDialog();
		}
		else
		{
			EtceteraAndroid.showAlert(attentionText, errorText, dismissText);
			EtceteraAndroid.hideProgressDialog();
		}
	}
	
	IEnumerator OnSnapShot()
	{
		EtceteraAndroid.showProgressDialog(activityText, waitText);

		if (uiCamera!=null)
		{
			// The UI camera is disabled first so the captured frame holds only the scene, not the
			// interface.
			uiCamera.enabled = false;

			// Any earlier capture is deleted before the new one is taken.
			if (File.Exists(Application.persistentDataPath + "/Screenshot.png"))
			{
				File.Delete(Application.persistentDataPath + "/Screenshot.png");
			}
			
			// ReadPixels has to run after the frame has rendered, so it waits for end of frame,
			// then copies the whole screen into an RGB24 texture without mipmaps.
			yield return new WaitForEndOfFrame();
			
			Texture2D tex=new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0,0,Screen.width, Screen.height),0,0);
			tex.Apply();
			
			yield return new WaitForEndOfFrame();
			
			byte[] bytes = tex.EncodeToPNG();
			// Only the PNG bytes are needed, so the texture is destroyed right after encoding.
			Destroy(tex);
			File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png",  bytes);
			
			yield return new WaitForEndOfFrame();

			// The UI returns only after the file has been written.
			uiCamera.enabled = true;

			yield return new WaitForEndOfFrame();
			
			// The snapshot object needs an OnScreenShot method; SendMessage with default options
			// logs an error when no receiver exists.
			myImage.SendMessage("OnScreenShot");
		}
	}
}
