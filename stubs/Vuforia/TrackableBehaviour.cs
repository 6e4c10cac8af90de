// Stands in for Vuforia's TrackableBehaviour (AR SDK): a marker the AR camera can see; the host sets its status,
// and a handler hears the current one when it registers.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            UNKNOWN,
            UNDEFINED,
            NOT_FOUND,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED
        }

        // The marker's name in the target database; the host names it when it builds the scene.
        public string mTrackableName = string.Empty;

        private Status mStatus = Status.UNKNOWN;
        private readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

        public string TrackableName
        {
            get { return mTrackableName; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            if (!mHandlers.Contains(trackableEventHandler))
            {
                mHandlers.Add(trackableEventHandler);
                // The AR camera tells a new handler the current status at once.
                trackableEventHandler.OnTrackableStateChanged(mStatus, mStatus);
            }
        }

        // Host hook: the AR camera sees/loses the marker.
        public void SetStatus(Status s)
        {
            Status previous = mStatus;
            mStatus = s;
            foreach (ITrackableEventHandler handler in mHandlers.ToArray())
                handler.OnTrackableStateChanged(previous, s);
        }
    }
}
