/*
 * Registers with the TrackableBehaviour on the same object and reacts to Vuforia status changes.
 * Detected, tracked or extended-tracked sets isTracking, raises onTrackingFound and enables every
 * renderer below the object; any other status clears isTracking, raises onTrackingLost unless the
 * object is being destroyed, and disables those renderers. With resetTransformIfTracking, the
 * object is pinned to the world origin with no rotation on every frame it is tracked.
 */
using UnityEngine;
using Vuforia;
using System;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
    private TrackableBehaviour mTrackableBehaviour;
    public Action onTrackingFound;
    public Action onTrackingLost;
    public bool isTracking;

    #endregion // PRIVATE_MEMBER_VARIABLES


    #region UNTIY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour no handler is registered, so no status changes arrive and
        // renderers keep their current state.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    /// <summary>
    /// Set in OnDestroy so a lost status reported during teardown does not call onTrackingLost
    /// subscribers.
    /// </summary>
    public bool isQuitting;

    void OnEnable()
    {
        isQuitting = false;
    }

    void OnDestroy()
    {
        isQuitting = true;
    }

    public bool resetTransformIfTracking;

    void Update()
    {
        if (isTracking && resetTransformIfTracking)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS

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
            // Subscribers are called before the renderers are switched.
            if (onTrackingFound != null)
                onTrackingFound();
            OnTrackingFound();
        }
        else
        {
            isTracking = false;
            if (onTrackingLost != null && !isQuitting)
                onTrackingLost();
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS


    void OnTrackingFound()
    {
        // Passing true also collects renderers on inactive children, so they show once those
        // children are activated.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
            component.enabled = true;

        // Pinned here as well so the object snaps to the origin at once instead of on the next
        // Update.
        if (resetTransformIfTracking)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
    }


    void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
            component.enabled = false;
    }
    #endregion // PRIVATE_METHODS
}
