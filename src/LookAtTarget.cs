/*
 * Aims a LookAtIK head at the closest target of a SightSense. Each LateUpdate, the aim transform
 * moves onto that target, or back to a default local point, and the solver's weight and IK
 * position are eased toward it. While a collider on one of the sight layers touches this object,
 * looking is switched off.
 */
using UnityEngine;

using RootMotion.FinalIK;

[RequireComponent(typeof(LookAtIK))]
public class LookAtTarget : MonoBehaviour
{
    private LookAtIK lookAt;
    public SightSense sightSense;
    public Transform aim;
    private Vector3 targetPos;
    public float damping = 5;
    public Vector3 defaultLocalPos = new Vector3(0, 0, 2);
    private Vector3 offset = Vector3.zero;
    private float targetWeight = 1;
    public bool debug;
    private bool isTouching;

    // Use this for initialization
	void Awake ()
	{
        lookAt = GetComponent<LookAtIK>();

        // If no SightSense is assigned, it is looked up on this object or its parents.
        if (sightSense == null)
        {
            sightSense = GetComponentInParent<SightSense>();
        }

        // The aim object needs a Renderer, which is visible only in debug mode.
        if (debug)
        {
            aim.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            aim.GetComponent<Renderer>().enabled = false;
        }

    }

	void LateUpdate ()
    {
        LookAt();
    }

    public void LookAt()
    {
        //If I can see at least 1 target look at that target, only if its not touching
        if(sightSense.closestTarget != null && isTouching == false)
        {
            targetWeight = 1;
            aim.position = sightSense.closestTarget.position;

        }
        else
        {
            targetWeight = 0;
            aim.localPosition = defaultLocalPos;
        }

        // The blend factor is deltaTime × damping. At 60 fps with damping 5 it is about 0.083, so
        // about 8% of the remaining gap closes each frame. A factor of 1 or more snaps straight to
        // the target.
        lookAt.solver.IKPositionWeight = Mathf.Lerp(lookAt.solver.IKPositionWeight, targetWeight, Time.deltaTime * damping);
        lookAt.solver.IKPosition = Vector3.Lerp(lookAt.solver.IKPosition, aim.position + offset, Time.deltaTime * damping);

    }

    void OnCollisionStay(Collision collision)
    {
        // Layer test: for layer 8 the bit is 1<<8 = 256, and the result is non-zero only if
        // sightLayer includes layer 8.
        if ((sightSense.sightLayer.value & (1 << collision.gameObject.layer)) != 0)
        {
            isTouching = true;
            Debug.Log("OnCollisionStay");

        }
    }
    void OnCollisionExit(Collision collision)
    {
        if ((sightSense.sightLayer.value & (1 << collision.gameObject.layer)) != 0)
        {
            isTouching = false;
            offset = Vector3.zero;
        }
    }

}
