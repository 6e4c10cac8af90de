/*
 * Shows or hides this object's first child in step with the scene's TrackableEventHandler;
 * inverted swaps which tracking state shows it. Awake finds the handler before OnEnable
 * subscribes, OnDisable unsubscribes, and with no handler found the child is put in the off state.
 */
using UnityEngine;

public class TrackingVisibility : MonoBehaviour {

    public bool inverted;
    TrackableEventHandler trackable;

    void Awake() {
        trackable = FindObjectOfType<TrackableEventHandler>();
    }

	void Start () {
        if (trackable == null)
            SetVisibilityOff();
    }

    void OnEnable()
    {
        if (trackable != null)
        {
            trackable.onTrackingFound += SetVisibilityOn;
            trackable.onTrackingLost += SetVisibilityOff;
        }
        else
        {
            SetVisibilityOff();
        }
    }

    void SetVisibilityOn()
    {

        // Needs at least one child under this object.
        gameObject.transform.GetChild(0).gameObject.SetActive(!inverted);      
    }

    void SetVisibilityOff()
    {
        gameObject.transform.GetChild(0).gameObject.SetActive(inverted);
    }

    void OnDisable()
    {
        if (trackable != null)
        {
            trackable.onTrackingFound -= SetVisibilityOn;
            trackable.onTrackingLost -= SetVisibilityOff;
        }
    }

}
