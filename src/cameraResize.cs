/*
 * Sets this camera's pixel rectangle, measured back from the top-right corner; on a 1920x1080
 * screen with the defaults it is a 5x5 rectangle at (1915, 1075).
 */
using UnityEngine;

public class cameraResize : MonoBehaviour 
{
	public float xPos = 5.0f;
	public float yPos = 5.0f;
	public float width = 5.0f;
	public float height = 5.0f;

	// Use this for initialization
	void Start () 
	{
		gameObject.GetComponent<Camera> ().pixelRect = 
			new Rect(Screen.width - xPos, Screen.height - yPos, width, height);
	}
}
