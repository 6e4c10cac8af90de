// Stand-in for the NGUIJoystick add-on (an on-screen joystick made with NGUI): its position, -1..1
// on each axis, is what the player's thumb does on the touch screen, a device: the host sets it.
using UnityEngine;

public class NGUIJoystick : MonoBehaviour
{
    /// <summary>Host hook: the stick's deflection, x right and y up, each from -1 to 1.</summary>
    public Vector2 position = Vector2.zero;
}
