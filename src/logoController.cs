/*
 * Animates a logo splash: while running, a circle sprite fills as elapsed stopwatch milliseconds
 * divided by speed, and once it is full the letter, scale and fader tweens are played forward.
 * OnLoad stops the clock and starts loading nextScene.
 */
using UnityEngine;
using System.Diagnostics;

public class logoController : MonoBehaviour 
{
	public UISprite circle;
	public TweenAlpha D;
	public TweenAlpha m;
	public TweenAlpha telriNo;
	public TweenScale telriNoScale;
	public TweenAlpha fader;
	public float speed;
	public string nextScene;

	bool isRunning;

	Stopwatch stopwatch;

	void Awake()
	{
		stopwatch = new Stopwatch();
	}

	// Use this for initialization
	void Start () 
	{
		OnEnableDM();
	}
	
	public void OnEnableDM()
	{
		isRunning = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if (circle.fillAmount < 1.0f)
		{
			if (isRunning)
			{
				stopwatch.Start();
				// speed is the fill time in milliseconds, e.g. 2000 fills the circle in two
				// seconds; Stopwatch.Start has no effect while it is already running.
				circle.fillAmount = (float)stopwatch.ElapsedMilliseconds/speed;
			}
		}
		else
		{
			// Runs on every frame once the circle is full, so PlayForward is called again and
			// again.
			D.PlayForward();
			m.PlayForward();
			telriNo.PlayForward();
			telriNoScale.PlayForward();
			fader.PlayForward();
		}
	}

	public void OnLoad()
	{
		stopwatch.Stop();
		Application.LoadLevelAsync(nextScene);
	}
}
