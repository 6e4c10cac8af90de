/*
 * Localizes two menu button sprites and fades the screen out before switching scenes. OnLoad and
 * OnLoadBack store the target scene and play the shared fader in reverse; when the tween ends,
 * NGUI calls OnLoadScene on this object, which loads the stored scene.
 */
using UnityEngine;
using Prime31;

public class MainMenuCustomizationController : MonoBehaviour
{

	TweenAlpha fader;
	string currentCountry;

	public UIAtlas mainAtlas;

	public UISprite buildSprite;
	public UISprite walkSprite;

	string sceneName;

	string activityText;


	void Awake()
	{
		fader = GameObject.FindGameObjectWithTag ("fader").GetComponent<TweenAlpha> ();
	}


	void Start()
	{
		EtceteraAndroid.hideProgressDialog ();
		// For example, a French system looks for customize_French in the atlas and falls back to
		// customize_English if that sprite is missing.
		if (mainAtlas.GetSprite ("customize_" + Application.systemLanguage) != null)
		{
			buildSprite.spriteName = "customize_" + Application.systemLanguage;
		} 
		else 
		{
			buildSprite.spriteName = "customize_English";
		}

		if (mainAtlas.GetSprite ("walk_" + Application.systemLanguage) != null)
		{
			walkSprite.spriteName = "walk_" + Application.systemLanguage;
		} 
		else 
		{
			walkSprite.spriteName = "walk_English";
		}

		activityText = PlayerPrefs.GetString ("activity");

	}


	public void OnLoad(string value)
	{
		sceneName = value;
		OnFade ();
	}
	public void OnLoadBack(string value)
	{
		sceneName = value;
		OnFade ();
	}
	void OnFade()
	{
		fader.PlayReverse ();
		fader.callWhenFinished = "OnLoadScene";
		fader.eventReceiver = gameObject;
	}

	void OnLoadScene()
	{
		Application.LoadLevel (sceneName);
	}
}
