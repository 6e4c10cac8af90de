using UnityEngine;
using CallaRio;

/// <summary>
/// Base fighter: ties together its parameters, brain and body, and raises events when it is born
/// and when it dies.
/// </summary>
[RequireComponent(typeof(AbstractBrain))]
[RequireComponent(typeof(CharacterBehaviour))]
public abstract class AbstractCharacter : MonoBehaviour
{
    public delegate void OnBorn(AbstractCharacter character);
    public event OnBorn onBorn;

    public delegate void OnDeath(AbstractCharacter character);
    public event OnDeath onDeath;

    //holds the base numbers this guy has
    public Parameters param;
    //Holds all the brain component used for sensing only
    public AbstractBrain brain;

    //Holds all the references to the graphic entities
    public CharacterBehaviour body;

    //the flag that is raised when this character is dead
    protected bool mIsAlive;
    public bool IsAlive
    {
        get { return mIsAlive; }
    }




    protected virtual void Awake()
    {
        // Born runs in Awake, so param, brain and body must already be assigned in the Inspector.
        Born();
    }

    ///<summary>How this character is born, for a mortal enemy it means a respawn</summary>
    public virtual void Born()
    {
        // Born also serves as a respawn, which is why it reactivates the object.
        gameObject.SetActive(true);
        // when we start, we always stand at attention, so...
        GetComponent<Rigidbody>().constraints =
            RigidbodyConstraints.FreezePositionY |
            RigidbodyConstraints.FreezeRotationX |
            RigidbodyConstraints.FreezeRotationY |
            RigidbodyConstraints.FreezeRotationZ;

        // Rigidbody mass comes from param.weight, so a weight of 0 produces a zero-mass body.
        GetComponent<Rigidbody>().mass = param.weight;

        // Without a body the character stays not alive, so its brain is never evaluated.
        if(body != null)
        {
            //Give the parameters of this character to the body, specifing how fast he or she can go
            body.SetSpeedParameter(param.speed);
            //Start his brain
            brain.StartBrain(body, param);
            //begin its life
            mIsAlive = true;
            
            if(onBorn != null)
                onBorn(this);
        }
        else
        {
            Debug.Log("No body attached to " + gameObject.name);
        }

    }

    ///<summary>This character dies, if its chance of dying is lifted</summary>
    public virtual void Death()
    {
        // The body notifies the brain to stop processing data
        body.Dying(param.canDie);
        // onDeath fires even when canDie is false; mIsAlive is not changed here.
        if (onDeath!=null)
            onDeath(this);
    }

	//update all the brain evaluation
	//evaluting for mecanim decisions at LateUpdate
	//since the brain takes decisions for the next frame at the animator evaluation, its important
	//to take them at LateUpdate
    public virtual void LateUpdate()
    {
        // Brain decisions are taken after the Animator has been evaluated, so they apply on the
        // next frame.
        if (mIsAlive)
        {
            brain.EvaluateStates();
        }
    }

 

}
