/*
 * Scales an item by its distance from the world origin and pings once on arriving within 0.18,
 * like magicScaler but with a different size range and no collider or button handling.
 */
using UnityEngine;

public class magicScalerRobots : MonoBehaviour 
{	
	Vector3 centerScene = Vector3.zero;
	bool isCentered;
	public AudioClip pingSound;
	float mainDistance;
	UIButtonColor restoredButton;

	void Awake()
	{
		gameObject.AddComponent<AudioSource>();
		restoredButton = gameObject.GetComponent<UIButtonColor>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		mainDistance = Vector3.Distance(transform.position,centerScene);
		// The clamp to 0.5..3 gives a scale of 2.6 up to distance 0.33 and 0.433 from distance 2
		// onward.
		float reducer = Mathf.Clamp(mainDistance * 1.5f,0.5f,3);
		
		transform.localScale = new Vector3(1.3f/reducer,1.3f/reducer,1.3f/reducer);
		
		if (mainDistance < 0.18f)
		{
			if (isCentered == false)
			{
				isCentered = true;
				GetComponent<AudioSource>().PlayOneShot(pingSound);
			}
		}
		
		// Passing 0.3 re-arms the ping, and the gap to 0.18 absorbs jitter.
		if (mainDistance > 0.3f)
		{
			isCentered = false;
		}
	}
}
