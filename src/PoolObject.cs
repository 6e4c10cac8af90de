using UnityEngine;

public class PoolObject : MonoBehaviour {

	public delegate bool OnReleaseDelegate(PoolObject obj);
	public event OnReleaseDelegate onRelease;

	// Mainly for when billboards attempt to return the objects to the pool
	// while it contains children
	protected virtual void OnRelease(){
		// Only pool-issued objects have a subscriber; otherwise releasing does nothing.
		if (onRelease != null)
			onRelease (this);
	}

}
