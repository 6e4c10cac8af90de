/*
 * Singleton scene-change fader built on two TweenColor components of tweenFade. Init takes the
 * tween in group 100 as tweenFadeIn and the one in group 99 as tweenFadeOut, then moves the fader
 * onto the NGUI camera for NGUILayer. FadeAndLoadLevel enables tweenFade's collider, sets isFading
 * and plays tweenFadeIn. One-shot onFinished delegates then run the caller's callback and
 * LoadLevel, which clears isFading, disables the collider and loads the level. After each load,
 * OnLevelWasLoaded recenters the fader and plays tweenFadeOut.
 */
using UnityEngine;
using System.Collections;

[Prefab]
public class NGUIFader : IZSingleton<NGUIFader> {

    public GameObject tweenFade;
    private bool isFading = false;
    private Color originalColorStart;
	private Color originalColorEnd;
	
	public string NGUILayer = "GUI";
    
    private TweenColor tweenFadeIn, tweenFadeOut;
    private string levelToLoad;
    public bool IsFading { get { return isFading; } }
    public bool autoFadeOnLoadLevel = true;

    public float defaultDuration = 1f;

    public override void Init()
    {
        base.Init();

        //new garbage supression
        TweenColor[] tweensColors = tweenFade.GetComponents<TweenColor>();

        // Tweens in other groups are ignored. If no tween has group 100 or 99, the matching field
        // stays null.
        for (int i = 0; i < tweensColors.Length; ++i)
        {
            if (tweensColors[i].tweenGroup == 100)
                tweenFadeIn = tweensColors[i];
            else if (tweensColors[i].tweenGroup == 99)
                tweenFadeOut = tweensColors[i];
        }
		
		//center of UICamera
		UICamera nguiCam = UICamera.FindCameraForLayer(LayerMask.NameToLayer(NGUILayer));
		if (nguiCam) //can find any UI Camera? We created a new parent to NGUIFader and update all parameters
		{		
				// The fader is parented only long enough to take the camera's position and unit
				// scale and to anchor the UIPanel. It is then unparented so it stays at the scene
				// root.
				transform.parent = nguiCam.transform;
				transform.localScale = Vector3.one;
				transform.position = nguiCam.transform.position;
				//update the anchor to new parent
				transform.GetComponent<UIPanel>().SetAnchor(nguiCam.transform);
				//set back to the original parent to not affect the hierarchy
				transform.parent = null;
		}
		else 
		{
			Debug.LogError("NGUIFader need a UICamera in the scene and a correct GUI Layer parameter to work properly.");
		}

    }

    /// <summary>
    /// Unity calls this after each scene load. It replays tweenFadeOut from its start over a fixed
    /// 1 second, whatever defaultDuration is.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        CenterOnNGUICamera();
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.gameObject.SetActive(true);
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.ResetToBeginning();
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.duration = 1f;
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.PlayForward();
    }

    /// <summary>
    /// Waits one frame, then does the same as OnLevelWasLoaded but with a 0.5 second fade-out.
    /// </summary>
    IEnumerator FadeAfter()
    {
        yield return null;
       
        CenterOnNGUICamera();
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.gameObject.SetActive(true);
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.ResetToBeginning();
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.duration = .5f;
        IZSingleton<NGUIFader>.Instance.tweenFadeOut.PlayForward();

    }

	/// <summary>
	/// Unlike Init, this does not re-anchor the UIPanel. A null camera only logs an error.
	/// </summary>
	public static void CenterOnNGUICamera(UICamera nguiCam)
	{
		if (nguiCam) //can find any UI Camera? We created a new parent to NGUIFader and update all parameters
		{				
			IZSingleton<NGUIFader>.Instance.transform.parent = nguiCam.transform;
			IZSingleton<NGUIFader>.Instance.transform.localScale = Vector3.one;
			IZSingleton<NGUIFader>.Instance.transform.position = nguiCam.transform.position;
			//set back to the original parent to not affect the hierarchy
			IZSingleton<NGUIFader>.Instance.transform.parent = null;
		}
		else 
		{
			Debug.LogError("WaitingRoutine need a UICamera in the scene and a correct GUI Layer parameter to work properly.");
		}
	}

	public static void CenterOnNGUICamera()
	{
		UICamera cam = UICamera.FindCameraForLayer(LayerMask.NameToLayer(IZSingleton<NGUIFader>.Instance.NGUILayer));
		CenterOnNGUICamera(cam);
	}
	
	public static void SetColor(Color start, Color end)
	{
		IZSingleton<NGUIFader>.Instance.originalColorStart = start;
		IZSingleton<NGUIFader>.Instance.originalColorEnd = end;
	}
	
	public static void FadeAndLoadLevel(string level, EventDelegate callback = null)
	{
        FadeAndLoadLevel(IZSingleton<NGUIFader>.Instance.defaultDuration, level, callback);
	}
    
    public static void FadeAndLoadLevel(float duration, string level, EventDelegate callback = null)
    {
        // A request made while isFading is true is dropped entirely, callback included. Only
        // LoadLevel clears isFading.
        if (!IZSingleton<NGUIFader>.Instance.isFading)
        {
            IZSingleton<NGUIFader>.Instance.tweenFade.GetComponent<Collider>().enabled = true;
            IZSingleton<NGUIFader>.Instance.tweenFadeIn.ResetToBeginning();
            IZSingleton<NGUIFader>.Instance.tweenFadeIn.duration = duration;
            IZSingleton<NGUIFader>.Instance.isFading = true;
            IZSingleton<NGUIFader>.Instance.levelToLoad = level;

            if (callback != null)
            {
                // NGUI removes a oneShot delegate after it fires, so it does not run again on a
                // later fade.
                callback.oneShot = true;
                IZSingleton<NGUIFader>.Instance.tweenFadeIn.onFinished.Add(callback);
            }

            // With a null or empty level, the fade still plays but no LoadLevel is queued.
            // isFading and the collider then stay on.
            if (!string.IsNullOrEmpty(level))
            {
                EventDelegate ed = new EventDelegate(IZSingleton<NGUIFader>.Instance.LoadLevel);
                ed.oneShot = true;
                IZSingleton<NGUIFader>.Instance.tweenFadeIn.onFinished.Add(ed);
            }
               
            IZSingleton<NGUIFader>.Instance.tweenFadeIn.PlayForward();
        }
    }

    public void LoadLevel()
    {
        IZSingleton<NGUIFader>.Instance.isFading = false;
        IZSingleton<NGUIFader>.Instance.tweenFade.GetComponent<Collider>().enabled = false;
        Application.LoadLevel(levelToLoad);
    }

}
