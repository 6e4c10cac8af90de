/*
 * Fires one projectile per request: shootBullet raises a flag that the next Update consumes.
 */
using UnityEngine;

public class shootController : MonoBehaviour {
	
	public Rigidbody projectile;
	private bool  isShooting;
	
	
	
	// Update is called once per frame
	void Update () {
		if (isShooting)
		{
			isShooting = false;
			// Several calls in one frame still give one shot; the bullet leaves at 50 units per
			// second along this object's forward axis.
			Rigidbody bullet = Instantiate(projectile, transform.position, transform.rotation) as Rigidbody;
			bullet.velocity = transform.TransformDirection(Vector3.forward * 50);
		}
		
		
	}
	
	public void shootBullet()
	{
		isShooting = true;
		
	}
}
