// Stands in for Vuforia's ITrackableEventHandler (AR SDK): told when a marker's tracking status changes.
namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }
}
