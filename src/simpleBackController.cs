/*
 * Fades out and loads a named scene: OnLoad or OnLoadBack store the scene name and reverse the
 * fader tween, and its finish callback, OnLoadScene, shows a progress dialog and loads that scene.
 */
using UnityEngine;


public class simpleBackController : MonoBehaviour {
	
	private TweenAlpha fader;
	private string currentCountry;
	private string sceneName;
	public UIAtlas mainAtlas;
	
	//text
	private TextAsset activityAsset;
	private string activityText;
	void Awake () {
		
		/* get the fader tween */
		fader = GameObject.FindGameObjectWithTag("fader").GetComponent<TweenAlpha>();
		
		/* get the country code */
		if (PlayerPrefs.HasKey("CountryCode")) {
			// Without a stored country code, GB is used for the text lookup.
			currentCountry = PlayerPrefs.GetString("CountryCode");
		} else {
			currentCountry = "GB";
		}
	}
	
	void Start(){
		
		
		Prime31.EtceteraAndroid.hideProgressDialog();
		
		// The progress text is searched from most to least specific: language and country, then
		// language default, then English default; for example, French with country FR tries
		// Text/French/FR/activity first.
		activityAsset = Resources.Load("Text/"+Application.systemLanguage+"/"+currentCountry+"/activity") as TextAsset;
		if(activityAsset != null){
		activityText = activityAsset.text;
		}else
		{
		activityAsset = Resources.Load("Text/"+Application.systemLanguage+"/Default/activity") as TextAsset;
		if(activityAsset != null){
			activityText = activityAsset.text;}
			else
			{
			activityAsset = Resources.Load("Text/English/Default/activity") as TextAsset;
			activityText = activityAsset.text;
			}
		}
		
	}
	
	void OnLoadScene(){
		
		Prime31.EtceteraAndroid.showProgressDialog(activityText, string.Empty); 

		Application.LoadLevel(sceneName);
		
	}
	
	public void OnLoad(string value){
		
		sceneName = value;
		
		OnFade();
	}
	
	public void OnLoadBack(string value){
		
		sceneName = value;
		
		OnFade();
	}
	
	private void OnFade(){
		fader.PlayReverse();
		// The fader calls OnLoadScene on this object when the reverse fade ends.
		fader.callWhenFinished = "OnLoadScene";
		fader.eventReceiver = gameObject;
		
	}

}
