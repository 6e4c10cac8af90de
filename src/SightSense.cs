using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using CallaRio;

/// <summary>
/// My first Enemy AI, the eyes.... they are spheres, so its more easy to detect things all around
/// without defining multiple detectors like raycasts, that's a bit more complicated to set up :)
/// </summary>
public class SightSense : MonoBehaviour
{
    /// <summary>
    /// Sphere-trigger vision: tracks the objects that are in range, on a sight layer and inside the
    /// view cone, and keeps the closest one.
    /// </summary>
    public delegate void OnSightObject(Transform inSightObject, float distance, float angle);
    public event OnSightObject onSightObject;

    public delegate void OnLostObject(Transform inSightObject);
    public event OnLostObject onLostObject;

    ///<summary>The detectable layers</summary>
    public LayerMask sightLayer;

    ///<summary>Transform that represents the eyes it is used to point the view</summary>
    public Transform eyes;

    ///<summary>The range of the sight in degrees</summary>
    public float fieldOfViewAngle = 110f;

    ///<summary>The collider component that represents the view range</summary>
    public SphereCollider viewRangeCollider;

    ///<summary>This says if the sight sense is going to detect triggers as well</summary>
    public bool alsoTrigger = false;

    ///<summary>This is the frequency of refresh for the view, higher value = better performance, but less reactivity to find targets</summary>
    [Tooltip("This is the frequency of refresh for the view, higher value = better performance, but less reactivity to find targets")]
    public int refreshFPS = 12;

    public Transform closestTarget;

    //the objects in sight, keyed by their instance id
    public Dictionary<int, Transform> sightingObjects;

    //do we want to display the debug information?
    public float sphereCastSize = 2.0f;
    public bool debug = false;

    private bool refreshNow = false;

    protected virtual void Awake()
    {
        sightingObjects = new Dictionary<int, Transform>();
        // Places the sphere's centre at the eyes, using the eyes' position as it is in Awake.
        viewRangeCollider.center = transform.InverseTransformPoint(eyes.position);

    }

    void OnEnable()
    {
        // The collider is switched off and on again so that objects already inside get fresh enter
        // events after a re-enable.
        GetComponent<Collider>().enabled = false;
        StartCoroutine(RefreshFPSCounter());
        GetComponent<Collider>().enabled = true;
    }

    void OnDisable()
    {
        // A disabled sense drops all targets without raising onLostObject.
        closestTarget = null;
        sightingObjects.Clear();
    }

    IEnumerator RefreshFPSCounter()
    {
        while (enabled)
        {
            // Counts frames, not seconds: at 12, each refresh comes once every 13 frames, for a
            // single frame.
            int t = refreshFPS;
            refreshNow = false;
            while (t > 0)
            {
                t--;
                yield return null;
            }

            refreshNow = true;
            yield return null;
        }
    }
    ///<summary>Here the other Collider gets into my range of view
    ///General note, once again... NO Flow control functionality into overloaded methods, they are never called again
    ///So, do not handle any important logic into the overloaded, since we are always calling from the base virtual
    ///until we fix this impossibility of a secod call to the overloaded...
    /// </summary>
	protected virtual void OnTriggerEnter(Collider other)
    {
        //if we are not enabled, no machine logic processing
        if (!enabled)
            return;

        //this is the whole functionality of OnTriggerEnter...
        if (IsInSight(other.transform))
        {
            //get the other id
            int otherID = other.gameObject.GetInstanceID();
            //check if its already in the list
            bool isNew = !sightingObjects.ContainsKey(otherID);
            //store the new object and its distance
            if (isNew)
            {
                sightingObjects.Add(otherID, other.transform);
            }
                

            //if we have already something in range
            if (closestTarget != null)
            {
                //check with whom is closest
                closestTarget = ClosestBetween(other.transform, closestTarget);
            }
            //Otherwise, the only one i have seen is the new thing
            else
            {
                closestTarget = other.transform;
            }

            if (onSightObject != null && isNew)
            {
                 // notify the observers about this change only once!!!!
                onSightObject(other.transform, DistanceBetween(other.transform), AngleBetween(other.transform));
            }
        }
    }

    ///<summary>Here the other Collider continues breaching..
    ///General note, once again... NO Flow control functionality into overloaded methods, they are never called again
    ///So, do not handle any important logic into the overloaded, since we are always calling from the base virtual
    ///until we fix this impossibility of a secod call to the overloaded...
    /// </summary>
    protected virtual void OnTriggerStay(Collider other)
    {
        //if we are not enabled, no machine logic processing
        if (!enabled)
            return;

        //this is the whole functionality of TriggerStay, no need for the normal overloaded...
        if (refreshNow)
        {
            //create a hash Id of that instance for keys
            int otherID = other.gameObject.GetInstanceID();
            // Only every refreshFPS frames is visibility re-checked for objects that stay inside
            // the sphere.
            if (IsInSight(other.transform))
            {
                bool isNew = !sightingObjects.ContainsKey(otherID);
                if (isNew)
                {
                    sightingObjects.Add(otherID, other.transform);
                }
                //store the new object and its distance
                closestTarget = ClosestBetween(other.transform, closestTarget);

                if (onSightObject != null && isNew)
                {
                    //if you are already into the list, don't notify, you are still in range, otherwise, screaming
                    //something every time it sees it again is really expensive... something like "I'm in range of
                    //"my sight of movement, still seen!"... but it saw me before so...
                    onSightObject(other.transform, DistanceBetween(other.transform), AngleBetween(other.transform));
                }
            }
            //if it stops it seeing 
                //if the Id is in range, take it off, (current collider could not be enough into visibility range
            else if (sightingObjects.ContainsKey(otherID))
            {
                // An object leaving the view cone while still inside the sphere counts as lost.
                sightingObjects.Remove(otherID);
                //and if it removes the closest one, find again who is the closest if there is anyone in the dictionary
                if (closestTarget == other.transform)
                {
                    closestTarget = GetClosest();
                }

                if (onLostObject != null)
                {
                    onLostObject(other.transform);
                }

            }
        }
    }



    ///<summary>That that reached my distance, got away</summary>
    protected virtual void OnTriggerExit(Collider other)
    {
        //if we are not enabled, no machine logic processing
        if (!enabled)
            return;


        //process exit...
        int otherID = other.gameObject.GetInstanceID();
        if (sightingObjects.ContainsKey(otherID))
        {
            // A tracked object is lost when it leaves the sphere, even if it left the cone since the
            // last refresh.
            sightingObjects.Remove(otherID);

            if (closestTarget == other.transform)
            {
                closestTarget = GetClosest();
            }

            if (onLostObject != null)//not needed now, but was needed to avoid warnings about triggering
            {
                onLostObject(other.transform);
            }
        }
    }
    /// <summary>
    /// This is the check whether the object is being seen or not
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool IsInSight(Transform other)
    {
        // With alsoTrigger off, trigger colliders are never seen; other must have a Collider.
        if (!alsoTrigger)
            if (other.GetComponent<Collider>().isTrigger)
                return false;

        int layerMask = sightLayer.value & 1 << other.gameObject.layer;
        
        //is the right layer
        if (layerMask != 0)
        {
            //Calculate vector betwwen this point and the object
            Vector3 direction = (other.position - eyes.position);
            //calculate the final angle between the direction of the collided point and the forward of the look
            float angle = Vector3.Angle(direction, eyes.forward);
            
            //is into range of sight
            if (angle < (fieldOfViewAngle * 0.5f))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// It finds the distance between this Sight Sense guy (this guy always)
    /// and another position specified as an argument
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public float DistanceBetween(Transform other)
    {
        if(other != null)
        {
            // Objects that are not being tracked are treated as infinitely far away, so they never
            // win as closest.
            if(sightingObjects.ContainsKey(other.gameObject.GetInstanceID()))
            {
                return Vector3.Distance(other.position, transform.position);
            }
        }
        return float.PositiveInfinity;
    }

    public Transform GetClosest()
    {
        Transform closest = null;
        float closestDist = float.PositiveInfinity;
        for (int i = 0 ; i < sightingObjects.Count; i++)
        {
            //check if the other object has a sight casting which haves a reference to this object
            //which means they see each other, i just need  to collect the shortest distance
            Transform current = sightingObjects.Values.ElementAt(i);
            float dist = DistanceBetween(current);
            if (dist < closestDist)
            {
                closest = current;
                closestDist = dist;
            }
        }
        return closest;
    }

    /// <summary>
    /// This is used to obtain the angle of the view between the brain and other object
    /// It's useful in order to make decisions like if "Should I attack? its not facing me..."
    /// or "I still have to turn before make my move"
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public float AngleBetween(Transform other)
    {
        Vector3 direction = other.position - transform.position;

        return IZUtility.Angle(transform.forward, direction);
    }

    /// <summary>
    /// Gets the object closed to this other
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public Transform ClosestBetween(Transform obj1, Transform obj2)
    {
        // A null argument also gives infinity, so the other one wins; null is returned only when
        // neither is tracked.
        float dist1 = DistanceBetween(obj1);
        float dist2 = DistanceBetween(obj2);
        if (dist1 == float.PositiveInfinity && dist2 == float.PositiveInfinity)
        {
            return null;
        }

        // On a tie, the first argument wins.
        if (dist1 <= dist2)
        {
            return obj1;
        }
        else
        {
            return obj2;
        }
    }

}
