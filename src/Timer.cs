/*
 * Counts down a shared 60-second game clock and shows it on three labels; reaching zero ends the
 * round, removes the target and shows the game-over object.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
	public static float time;
	public static bool timeFinished;


	public UILabel time1Label;
	public UILabel time2Label;
	public UILabel time3Label;


	public GameObject gameOver;


	void Awake()
	{
		time = 60f;

		gameOver.SetActive (false);
	}

	// Update is called once per frame
	void Update ()
	{
		// F2 gives two decimals, so 7.456 shows as 7.46; the labels show the value from before
		// this frame's decrement.
		time1Label.text = time.ToString ("F2");
		time2Label.text = time.ToString ("F2");
		time3Label.text = time.ToString ("F2");
		if (Spawner.startTimer && !timeFinished && Vuforia.CustomTrackableEventHandler.markerFound)
		{
			time -= Time.deltaTime;
	
		}
		if ( time <= 0 )
		{
			timeFinished = true;
			time = 0;
			Destroy( GameObject.Find("Cube(Clone)"));
			gameOver.SetActive (true);

		}
		else 
		{
			gameOver.SetActive (false);
		}


	}


	public void BackPressed()
	{
		time = 60f;
		timeFinished = false;
		gameOver.SetActive (false);
	}

}
