/*
 * Keeps this marker at its starting height directly below the helicopter by copying the
 * helicopter's x and z every frame.
 */
using UnityEngine;

public class LandingZone : MonoBehaviour
{

	public Transform helicopter;

	float posX;
	float posY;
	float posZ;

	void Start()
	{
		posY = transform.position.y;
	}

	void Update()
	{
		posX = helicopter.position.x;
		posZ = helicopter.position.z;

		transform.position = new Vector3 (posX, posY, posZ);
	}
}
