/*
 * Reacts to a Vuforia image target. When the target is detected or tracked, it records whether
 * this marker is flagged isIAM, starts loading sceneToLoad once behind an Android progress dialog,
 * and shows the child renderers and colliders; any other status hides them again. Start must run
 * first, since it reads the dialog texts and registers this object as the handler of the
 * TrackableBehaviour on the same GameObject.
 */
using UnityEngine;
using System.Collections;
using Vuforia;
using Prime31;

public class BattleLoaderTrackableEventHandler : MonoBehaviour,ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    private string activityText;
    private string waitText;

		
	string currentCountry;
	
    public string sceneToLoad;

    public bool isIAM;

    private bool isLoading;
    #region PUBLIC_METHODS
		
    void Start() {
		
		// The dialog texts come from PlayerPrefs keys written elsewhere; a missing key gives an
		// empty string.
		waitText = PlayerPrefs.GetString("wait");
		activityText = PlayerPrefs.GetString("activity");
		
		// Closes a progress dialog that a previous scene's load may have left open.
		EtceteraAndroid.hideProgressDialog();
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();		
		
		if (mTrackableBehaviour)
		{		
        mTrackableBehaviour.RegisterTrackableEventHandler(this);		
		}
	}
	
    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
	public void OnTrackableStateChanged(
	   TrackableBehaviour.Status previousStatus,
	   TrackableBehaviour.Status newStatus)
	{
		// EXTENDED_TRACKED is not in this test, so it and every other status take the lost path.
		if (newStatus == TrackableBehaviour.Status.DETECTED|| 
			newStatus == TrackableBehaviour.Status.TRACKED)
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
        if (isIAM)
        {
            // Only the key's presence carries the flag: the stored value is 0, the same as
            // GetInt's default for a missing key.
            PlayerPrefs.SetInt("IAM", 0);
        }
        else
        {
            PlayerPrefs.DeleteKey("IAM");
        }

        // Only the first change into DETECTED or TRACKED starts the load; later ones, before the
        // scene switches, would load it again.
        if (!isLoading)
        {
            isLoading = true;
            StartCoroutine(DelayedSceneLoad());
        }

		// Passing true also collects components on inactive children.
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
	
	IEnumerator DelayedSceneLoad()
    {
        EtceteraAndroid.showProgressDialog(activityText, waitText);
        // Lets one frame pass after the dialog is shown before the load begins.
        yield return 0;
        float startTime = Time.realtimeSinceStartup;
        AsyncOperation async = Application.LoadLevelAsync(sceneToLoad);
        yield return async;
    }
    #endregion //PUBLIC_METHODS
}
