/*
 * Scrolls one material's texture by adding uvAnimationRate times frame time to an offset each
 * frame; e.g. a rate of (1,0) moves it one full texture width per second.
 */
using UnityEngine;

public class eyeAnimator : MonoBehaviour 
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;

	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		// The offset keeps growing while the renderer is disabled, so it resumes at the advanced
		// position.
		if (GetComponent<Renderer>().enabled )
		{
			GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
		
	}
}
