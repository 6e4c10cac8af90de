/*
 * Pooled object that waits inactiveAfter seconds after each enable, calls OnRelease, then destroys
 * or deactivates its GameObject. Disabling cancels the pending call.
 */
using UnityEngine;

public class InactiveAfter : PoolObject {

    public float inactiveAfter = 2f;
	public bool destroyGameObject;
	
	protected virtual void OnEnable()
    {
		Invoke("_SetActive", inactiveAfter);
	}

	protected virtual void OnDisable()
	{
		if (IsInvoking ("_SetActive"))
		{
			CancelInvoke("_SetActive");
		}
	}

	private void _SetActive()
	{
		OnRelease ();
		if (destroyGameObject)
		{
			Destroy(this.gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

}
