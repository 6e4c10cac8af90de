/*
 * Destroys any object tagged Projectile that enters this trigger.
 */
using UnityEngine;

public class destroyProjectile : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Projectile")
		{
			Destroy (other.gameObject);
		}
	}
}
