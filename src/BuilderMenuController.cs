/*
 * Fades the screen out and then loads a chosen scene. OnLoad or OnLoadBack stores the name, OnFade
 * plays the tween on the object tagged fader in reverse, and the tween's finish calls OnLoadScene
 * by name on this GameObject.
 */
using UnityEngine;
using Prime31;

public class BuilderMenuController : MonoBehaviour
{
	TweenAlpha fader;
	string sceneName;

    string activityText;
	
	public UITexture textSprite;
	
	public string name = "slot";
	
	void Awake(){
		// Needs an object tagged fader with a TweenAlpha; without one this line throws.
		fader = GameObject.FindGameObjectWithTag("fader").GetComponent<TweenAlpha>();
	}
	
	void Start(){
		
		EtceteraAndroid.hideProgressDialog();
		
		textSprite.mainTexture = Resources.Load ("Text/Various/" + name + "_" + Application.systemLanguage) as Texture;
        if (textSprite.mainTexture == null)
        {
            textSprite.mainTexture = Resources.Load("Text/Various/" + name + "_English") as Texture;
        }
		
		activityText = PlayerPrefs.GetString("activity");
    }

    public void OnLoad(string value)
    {
        sceneName = value;
        OnFade();
    }

    public void OnLoadBack(string value)
    {
        sceneName = value;
        OnFade();
    }
	
	void OnFade(){
		fader.PlayReverse();
		fader.callWhenFinished = "OnLoadScene";
		fader.eventReceiver = gameObject;
	}
	
	void OnLoadScene(){
        // Shows the progress dialog with no message, then loads the scene synchronously.
        EtceteraAndroid.showProgressDialog(activityText, string.Empty);
		Application.LoadLevel(sceneName);
	}
}
