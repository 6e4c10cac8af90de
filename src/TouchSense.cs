/*
 * Reports collisions with objects on touchSenseLayer through enter and exit events, tracking the
 * last touched object and a list of collisions. Each event carries the angle from this object's
 * forward direction to the other object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CallaRio;

public class TouchSense : MonoBehaviour
{
    public LayerMask touchSenseLayer;
    public LayerMask maskLayer;

    //Object being touched at this time
    public GameObject touchingObject;

    //Determines whether any objects are being touched
    public bool isTouchingObject
    {
        get { return touchingObject != null; }
    }

    public List<Collision> currentCollisions;
    public int maxCollisionHistory = 10;

    //Event raised when an object is touched
    public event OnTouchObject onTouchObject;

    //Event raised while an object remains touched
    public event OnTouchObject onTouchObjectStay;

    //Event raised when an object stops being touched
    public event OnTouchObject onTouchObjectExit;

    //Delegate event declaration
    public delegate void OnTouchObject(Collision collision, float angleBetweenObjects);

   
    protected virtual void Awake()
    {
        currentCollisions = new List<Collision>();
    }

    private void OnDisable()
    {
        touchingObject = null;
        currentCollisions.Clear();
    }

    protected virtual void OnCollisionEnter(Collision other)
    {
        // Unity still sends collision messages to disabled components, so this check keeps a
        // disabled sensor silent.
        if (!enabled) return;

		// A collision counts only if the other object's layer is in touchSenseLayer and the first
		// contact's own collider is not on maskLayer. For example, layer 8 is tested as bit 1<<8 =
		// 256.
		if(((1 << other.gameObject.layer) & touchSenseLayer.value) != 0 && ((1 << other.contacts[0].thisCollider.gameObject.layer) & maskLayer.value) == 0)
		{
			currentCollisions.Add(other);
			touchingObject = other.gameObject;
			if (onTouchObject != null) onTouchObject(other, AngleBetween(other.gameObject));
		}
    }

    protected virtual void OnCollisionExit(Collision other)
    {
        if (!enabled) return;

        if (((1 << other.gameObject.layer) & touchSenseLayer.value) != 0)
        {
            // A later touch may have replaced touchingObject, so it is cleared only when the
            // leaving object is the current one.
            if (other.gameObject == touchingObject)
                touchingObject = null;

            // Once the list holds maxCollisionHistory entries, each exit removes the oldest one.
            if (currentCollisions.Count >= maxCollisionHistory)
                currentCollisions.RemoveAt(0);

            if (onTouchObjectExit != null) onTouchObjectExit(other, AngleBetween(other.gameObject));
        }
    }

    public float AngleBetween(GameObject other)
    {
        Vector3 direction = other.transform.position - transform.position;

        return IZUtility.Angle(transform.forward, direction);
    }
}
