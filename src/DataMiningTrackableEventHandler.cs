using UnityEngine;
using Vuforia;
using System;
using System.Diagnostics;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class DataMiningTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
{
    public bool isTracking = false;
    /// <summary>
    /// Set in OnDestroy so onTrackingLost is not raised by lost events during teardown; OnEnable
    /// clears it.
    /// </summary>
    public bool isQuitting = false;
    public Action onTrackingFound;
    public Action onTrackingLost;

    private float timer;
    private int counter;
    private TrackableBehaviour mTrackableBehaviour;
    private Stopwatch stopwatch;

    void Start()
    {
        stopwatch = new Stopwatch();
        timer = 0;
        counter = 0;

        mTrackableBehaviour = GetComponent<TrackableBehaviour>();

        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    void OnEnable()
    {
        isQuitting = false;
    }

    void OnDestroy()
    {
        isQuitting = true;
    }

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            isTracking = true;
            // Subscribers run before view timing starts.
            if (onTrackingFound != null)
            {
                onTrackingFound();
            }


            OnTrackingFound();
        }
        else
        {
            isTracking = false;
            if (onTrackingLost != null && isQuitting == false)
            {
                onTrackingLost();
            }
            OnTrackingLost();
        }
    }


    private void OnTrackingFound()
    {
        // Times this one sighting; OnTrackingLost adds it to the total. A change between found
        // states, such as detected to tracked, is the same sighting: timed and counted once.
        if (!stopwatch.IsRunning)
        {
            stopwatch.Reset();
            stopwatch.Start();


            // Stored totals are read only at this instance's first sighting; later sightings build on
            // the in-memory values.
            if (counter == 0)
            {
                // Keys are "zenroFenAR_" plus the trackable name plus "timer" or "counter";
                // DMController's imageTargets must use that prefix to read them.
                if (PlayerPrefs.HasKey("zenroFenAR_" + mTrackableBehaviour.TrackableName + "timer"))
                {
                    timer = PlayerPrefs.GetFloat("zenroFenAR_" + mTrackableBehaviour.TrackableName + "timer");
                }

                if (PlayerPrefs.HasKey("zenroFenAR_" + mTrackableBehaviour.TrackableName + "counter"))
                {
                    counter = PlayerPrefs.GetInt("zenroFenAR_" + mTrackableBehaviour.TrackableName + "counter");
                }
            }

            counter++;
        }

        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        UnityEngine.Debug.Log("Trackable zenroFenAR_" + mTrackableBehaviour.TrackableName + " found");

    }


    private void OnTrackingLost()
    {
        // Only a timed sighting is added and saved: the AR camera's first report comes before any
        // sighting, while the stored totals are not read yet.
        if (stopwatch.IsRunning)
        {
            stopwatch.Stop();
            // Whole seconds only: a 2999 ms sighting adds 2.
            timer += stopwatch.ElapsedMilliseconds / 1000;
            UnityEngine.Debug.Log("ImageTarget zenroFenAR_" + mTrackableBehaviour.TrackableName + " last detected duration : " + stopwatch.ElapsedMilliseconds / 1000 + " seconds.");
            UnityEngine.Debug.Log("Detected zenroFenAR_" + counter + " times since application launch, total detected duration: " + timer + " seconds ");

            // Saved at every loss, not only at teardown.
            PlayerPrefs.SetFloat("zenroFenAR_" + mTrackableBehaviour.TrackableName + "timer", timer);
            PlayerPrefs.SetInt("zenroFenAR_" + mTrackableBehaviour.TrackableName + "counter", counter);
        }

        // Only renderers are toggled here; colliders keep their state.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        UnityEngine.Debug.Log("Trackable zenroFenAR_" + mTrackableBehaviour.TrackableName + " lost");
    }


}
