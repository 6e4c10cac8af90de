/*
 * Runs a timed game round: StartGame starts a stopwatch, Update shows the seconds left and ends
 * the round at zero, and StopGame removes the target, sends the drone back to base and hides the
 * controls. ResetGame clears the stopwatch, the stored record and the spawner's count, so a new
 * round counts from scratch. setGame and setFreeFlight switch between the timed mode, with cameras
 * and shot button, and a free mode without the timer.
 */
using UnityEngine;

using System.Diagnostics;

public class timeController : MonoBehaviour
{
	
	private Stopwatch stopwatch;
	public UILabel timeLabel;
	public int timeLimit = 60;
	private bool isStarted;
	public GameObject drone;
	public TweenAlpha playButton;
	public TweenAlpha resetButton;
	public TweenAlpha homeButton;
	public TweenAlpha freeFlightButton;
	public TweenPosition controls;
	public TweenAlpha record;
	private GameObject target;
	public UILabel recordLabel;
	private bool isGame;
	public GameObject OnBoardCamera;
	public GameObject MapCamera;
	public GameObject shotButton;
	public GameObject cameraButton;
	public UISprite droneIcon;
	
	
	void Awake()
	{
		stopwatch = new Stopwatch(); 
		droneIcon.spriteName = "droneIcon_" +PlayerPrefs.GetInt("drone");
	}

	void Update()
	{
		if (isStarted)
		{
			// Shows whole seconds only, since the millisecond count is divided as a long; after
			// 12,345 ms of a 60 second limit it shows 48.
			timeLabel.text = (timeLimit - (stopwatch.ElapsedMilliseconds / 1000)).ToString();
			
			if ((timeLimit - (stopwatch.ElapsedMilliseconds / 1000)) <= 0)
            { 
				target = GameObject.FindGameObjectWithTag("target");
				// StopGame clears isStarted, so the round ends only once.
				StopGame();
			}
		}
		
	}
	
	public void StartGame()
	{
		record.PlayReverse();
		isStarted = true;
		stopwatch.Start();
	}
	
	public void StopGame()
	{
		isStarted = false;
		stopwatch.Stop();
		target = GameObject.FindGameObjectWithTag("target");
        if (target != null)
            {
               Destroy(target);
            }
		drone.SendMessage("BackToBase");
		controls.PlayReverse();
	}
	
	public void ShowRecord()
	{
		
		StopGame();
		// Read before ResetGame deletes the record key.
		recordLabel.text = PlayerPrefs.GetInt("record").ToString();
		if(isGame){
			record.PlayForward();}
		ResetGame();
		OnBoardCamera.SetActive(false);
		MapCamera.SetActive(false);
	}
	
	public void ResetGame()
	{
		isStarted = false;
		stopwatch.Reset();
		playButton.PlayReverse();
		resetButton.PlayReverse();
		homeButton.PlayReverse();
		freeFlightButton.PlayReverse();
		
		PlayerPrefs.DeleteKey("record");
		// Back to -1 to match targetSpawner's starting value.
		GetComponent<targetSpawner>().targetCount = -1;
	}
	
	public void setFreeFlight()
	{
		isGame =false;
		OnBoardCamera.SetActive(false);
		MapCamera.SetActive(false);
		shotButton.SetActive(false);
		cameraButton.SetActive(true);
		timeLabel.enabled = false;
	}
	
	public void setGame()
	{
		isGame = true;
		OnBoardCamera.SetActive(true);
		MapCamera.SetActive(true);
		shotButton.SetActive(true);
		cameraButton.SetActive(false);
		timeLabel.enabled = true;
	}
	
	public void OnClose()
	{
		//back to base  
		StopGame();
		ResetGame();
		OnBoardCamera.SetActive(false);
		MapCamera.SetActive(false);
	}

}
