/*
 * Loads the Screenshot.png written by the settings controller into this object's UI texture, then
 * enables and plays the share window's tween and hides the progress dialog. OnScreenShot is
 * reached by message once the capture is saved.
 */
using UnityEngine;
using System.Collections;

public class snapShotLoader : MonoBehaviour {
	
	public GameObject backShareTween;
	
	private string url;
	private UITexture snapShotTexture;
	private TweenPosition window;
	
	
		
	// Use this for initialization
	void Start () {
		snapShotTexture = gameObject.GetComponent<UITexture>();
		window = backShareTween.GetComponent<TweenPosition>();
		
	}
	
	IEnumerator OnScreenShot()
	{
		
		yield return new WaitForEndOfFrame();
   		url = "file://"+Application.persistentDataPath + "/Screenshot.png";
		yield return new WaitForSeconds(.5f);
		WWW www = new WWW(url);
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error)) 
		{
			Debug.Log(www.error + " texture not loaded");
			// On an error the routine logs and starts itself over, waiting again before the next
			// try.
			StartCoroutine(OnScreenShot());
		}
		else
		{
			yield return new WaitForEndOfFrame();
			// www.texture makes a new texture each time; the previous snapshot's is freed.
			Destroy(snapShotTexture.mainTexture);
			snapShotTexture.mainTexture = www.texture;
			yield return new WaitForEndOfFrame();
			// The tween is enabled a frame before it is played forward.
			window.enabled = true;
			yield return new WaitForEndOfFrame();
			window.Play(true);
			Prime31.EtceteraAndroid.hideProgressDialog();
			Debug.Log("texture added");
		}
		
		
   	}
}
