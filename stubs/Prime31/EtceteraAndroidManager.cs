// Stands in for Prime31's EtceteraAndroidManager (the receiver of the Android plug-in's answers).
using System;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroidManager : MonoBehaviour
    {
        public static event Action<string> alertButtonClickedEvent;

        // Host hook: the user presses the alert button with this title.
        public static void alertButtonClicked(string title)
        {
            if (alertButtonClickedEvent != null)
                alertButtonClickedEvent(title);
        }
    }
}
