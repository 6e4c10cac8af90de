/*
 * Loads a scene when a Vuforia target is recognised, and shows or hides the target's child
 * renderers and colliders as tracking comes and goes. Start reads two PlayerPrefs strings for the
 * Android progress dialog, hides any dialog left open, and registers with the TrackableBehaviour
 * on this object. The scene loaded is the one named like the trackable, so each image target's
 * name must match a scene name.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class LoaderTrackableEventHandler : MonoBehaviour, Vuforia.ITrackableEventHandler
{
	private Vuforia.TrackableBehaviour mTrackableBehaviour;
	string activityText;
	string waitText;
	string currentCountry;
	bool isLoading;


	void Start()
	{
		waitText = PlayerPrefs.GetString ("wait");
		activityText = PlayerPrefs.GetString ("activity");

		EtceteraAndroid.hideProgressDialog ();

		// If the component is missing, nothing is registered and this handler never receives
		// events.
		mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(Vuforia.TrackableBehaviour.Status previousStatus, Vuforia.TrackableBehaviour.Status newStatus)
	{
		// Every other status is handled as lost, which hides the children.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
		    newStatus == Vuforia.TrackableBehaviour.Status.TRACKED)
		{
			OnTrackingFound();
		}
		else
		{
			OnTrackingLost();
		}
	}

	private void OnTrackingFound()
	{
		// Only the first found event starts the load; later ones, before the scene switches, would
		// load it again.
		if (!isLoading)
		{
			isLoading = true;
			StartCoroutine (DelayedSceneLoad ());
		}
		
		// The true argument makes the search include inactive children.
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
		Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

		// Enable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}

		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}

		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
	}


	private void OnTrackingLost()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
		Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

		// Disable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = false;
		}

		// Disable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = false;
		}

		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
	}

	IEnumerator DelayedSceneLoad ()
	{
		// The dialog is shown first and one frame is yielded so it can appear before the
		// asynchronous load starts.
		EtceteraAndroid.showProgressDialog (activityText, waitText);
		yield return 0;
		float startTime = Time.realtimeSinceStartup;

		AsyncOperation async = Application.LoadLevelAsync (mTrackableBehaviour.TrackableName);
		Debug.Log (mTrackableBehaviour.TrackableName);


		yield return async;
	}
}
