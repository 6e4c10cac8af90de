// Stands in for EasyTouch's Gesture (touch gesture library): what a finger did, as the host describes it.
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public int touchCount = 1;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public float deltaPinch;
    public float twistAngle;
    // True when the finger is over the interface (set by the host).
    public bool isOverGui;
    // The object under the finger; found by a raycast from Camera.main when the host leaves it null.
    public GameObject pickedObject;

    public bool IsOverUIElement()
    {
        return isOverGui;
    }
}
