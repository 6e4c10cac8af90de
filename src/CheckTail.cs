/*
 * Regenerates the rope on this object once it has stayed in contact with the Floor layer for
 * longer than resetTime seconds.
 */
using UnityEngine;

[RequireComponent(typeof(UltimateRope))]
public class CheckTail : MonoBehaviour {

	private UltimateRope tail;
	public float resetTime = 2f;
	private float lastStayTimestamp;

	void Start () 
	{
		tail = GetComponent<UltimateRope>();
	}


	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			// The timer restarts on first floor contact, and again after each regeneration, so
			// with resetTime 2 a resting rope regenerates at most every 2 s.
			lastStayTimestamp = Time.time;
		}
	}

	void OnCollisionStay(Collision collision)
	{
		if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			if (Time.time - lastStayTimestamp > resetTime)
			{
				Debug.Log("Reset Tail!");
				tail.Regenerate(false);
				lastStayTimestamp = Time.time;
			}
		}
	}
}
