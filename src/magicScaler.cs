/*
 * Shrinks an item as it moves away from the world origin, pings once when it reaches the centre,
 * and enables its collider only close to the centre.
 */
using UnityEngine;

public class magicScaler : MonoBehaviour 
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
		// Distance times 1.5 is clamped to 1..4, so the scale stays 0.9 up to distance 0.67 and
		// falls to 0.225 from distance 2.67 onward.
		float reducer = Mathf.Clamp(mainDistance * 1.5f,1,4);

		transform.localScale = new Vector3(0.9f/reducer,0.9f/reducer,0.9f/reducer);

		if (mainDistance < 0.18f)
		{
			if (isCentered == false)
			{
				isCentered = true;
				GetComponent<AudioSource>().PlayOneShot(pingSound);
			}
		}

		// The gap between 0.18 and 0.3 keeps small jitter near the centre from repeating the ping.
		if (mainDistance > 0.3f)
		{
			isCentered = false;
		}
		
		if (mainDistance < 0.1f && mainDistance > -0.1f)
		{
			gameObject.GetComponent<Collider>().enabled = true;
		}
		else
		{
			gameObject.GetComponent<Collider>().enabled = false;
			// Every frame the item is away from the centre, its collider is off and the button's
			// colour state is forced back to Normal.
			restoredButton.state = UIButtonColor.State.Normal;
		}
	}
}
