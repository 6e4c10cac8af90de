/*
 * Shows the child renderers and colliders of a Vuforia target while it is detected, tracked or
 * extended-tracked, and hides them on any other status. The result is published in the static
 * markerFound flag.
 */
using UnityEngine;

namespace Vuforia
{
	public class CustomTrackableEventHandler : MonoBehaviour,ITrackableEventHandler
	{
		private TrackableBehaviour mTrackableBehaviour;

	    #region PUBLIC_MEMBERS
		/// <summary>
		/// Static, so one flag serves every instance: with several targets it holds whatever the
		/// latest event from any of them set.
		/// </summary>
		public static bool markerFound = false;
		#endregion //PUBLIC_MEMBERS
		
	    #region PUBLIC_METHODS
		
		void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			// Without a TrackableBehaviour on this GameObject nothing is registered and no events
			// arrive.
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
			// EXTENDED_TRACKED counts as found, so the content stays visible while Vuforia keeps
			// estimating the pose after the image leaves view.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
					OnTrackingFound();
			}
			else
			{
					OnTrackingLost();
			}
		}
		#endregion //PUBLIC_METHODS
		
		#region PRIVATE_METHODS
		
		
		private void OnTrackingFound()
		{
			// The true argument also gathers components on inactive children, so content hidden
			// earlier is enabled again.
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
			    markerFound = true;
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
			    	markerFound = false;
		}
		#endregion //PRIVATE_METHODS
	}
}
