/*
 * Grows the x and z scale with a per-frame counter, wrapping back to 5 after 87, while y stays at
 * 0.1.
 */
using UnityEngine;

public class scaleLoop : MonoBehaviour {

	public int value;

	void Update () {
		value++;
		// value/10 is integer division, so x and z step in whole units from 0 up to 8.
		transform.localScale = new Vector3(value/10,0.1f,value/10);
		if(value>87)
			value = 5;
	}
}
