using UnityEngine;

public class animateBackgroundTexture : MonoBehaviour
{
	public Vector2 animRate = new Vector2 (1.0f, 0.0f);

	UITexture currentTexture;

	// Use this for initialization
	void Start ()
	{
		currentTexture = gameObject.GetComponent<UITexture> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Rect uvRect = currentTexture.uvRect;
		// Scrolls by half of animRate per second. The default (1, 0) shifts x by 0.5 per second,
		// one full repeat every two seconds.
		uvRect.x += animRate.x * Time.deltaTime / 2.0f;
		uvRect.y += animRate.y * Time.deltaTime / 2.0f;
		currentTexture.uvRect = uvRect;
	}
}
