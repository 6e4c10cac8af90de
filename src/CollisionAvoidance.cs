/*
 * Keeps the character's listed body colliders from sinking into objects on collisionLayer. On each
 * contact it finds which collider is the character's part, takes the closest surface points
 * between the two colliders, and shifts the character by the horizontal part of their difference.
 * It moves through the Rigidbody when there is one and useRigidbody is set, otherwise through the
 * transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionAvoidance : MonoBehaviour
{

	[Tooltip("Insert all the colliders of the character. Put the colliders under the bones but take care to align them with the character forward!")]
	public Collider[] bodyColliders;
	public LayerMask collisionLayer;

	/// <summary>
	/// Body colliders keyed by instance ID, for a quick ownership check on each contact.
	/// </summary>
	private Dictionary<int, Collider> mColliders;

	public bool debug;

	[Tooltip("Encrease the dimension of the collider to avoid continuos collision")]
	public float extraTolerance = 0.01f;

    public bool useRigidbody = true;

	void Awake()
	{
       
        // Without a Rigidbody, moves always go through the transform.
        if (!GetComponent<Rigidbody>())
            useRigidbody = false;
       
		mColliders = new Dictionary<int, Collider>();

		for (int i = 0; i < bodyColliders.Length; i++)
		{
			// Dictionary.Add throws if the same collider is listed twice.
			mColliders.Add(bodyColliders[i].GetInstanceID(), bodyColliders[i]);
		}
	}

	void OnCollisionStay(Collision collision)
	{
        // Tests the touched object's layer bit against the mask.
        if ((collisionLayer.value & (1 << collision.gameObject.layer)) != 0)
        {
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                ContactPoint contact = collision.contacts[i];
                Collider bodyCollider;
                Collider touchedCollider;
                if (mColliders.ContainsKey(contact.otherCollider.GetInstanceID()))
                {
                    //Something not belonging to the character have been contacted from one of its body part.
                    bodyCollider = contact.otherCollider;
                    touchedCollider = contact.thisCollider;
                }
                else
                {
                    bodyCollider = contact.thisCollider;
                    touchedCollider = contact.otherCollider;
                }

                // Each point is the closest spot on one collider's surface to the other collider's
                // transform position.
                Vector3 p1 = PointOnSurface(touchedCollider, bodyCollider.transform.position);
                Vector3 p2 = PointOnSurface(bodyCollider, touchedCollider.transform.position);
                Vector3 dir = p1 - p2;

                if (GetComponent<Rigidbody>() && useRigidbody)
                {
                    // y is dropped so the correction never lifts or sinks the character; each
                    // contact applies its own shift.
                    Vector3 adjust = GetComponent<Rigidbody>().position + new Vector3(dir.x, 0f, dir.z);
                    GetComponent<Rigidbody>().MovePosition(adjust);
                }
                else
                {
                    Vector3 adjust = transform.position + new Vector3(dir.x, 0f, dir.z);
                    transform.position = adjust;
                }
            }
        }
	}

	private Vector3 PointOnSurface(Collider col, Vector3 to)
	{
		Vector3 point = Vector3.zero;
		// Only box and sphere colliders are handled, and only the sphere uses extraTolerance.
		if (col is BoxCollider)
		{
			point = CallaRio.PelleVio.ClosestPointOnSurface((BoxCollider)col, to);
		}
		else if (col is SphereCollider)
		{
			point = CallaRio.PelleVio.ClosestPointOnSurface((SphereCollider)col, to, extraTolerance, true);
		}
		else
		{
			// Unsupported colliders log an error and return the zero vector.
			Debug.LogError(col.GetType() + " Collider not supported!");
		}


		return point;
	}
}
