using UnityEngine;
using CallaRio;

/// <summary>
/// Base class for decision making: routes sight and touch events to the virtual handlers while the
/// brain is running.
/// </summary>
public abstract class AbstractBrain : TNBehaviour
{
    //input recognition
    public AbstractInputController input;

    //sensorial gears
    public SightSense sight;
    public TouchSense touch;



    //character core features
    protected CharacterBehaviour body;
    protected Parameters param;
    
    public bool hosting;

    public virtual void StartBrain(CharacterBehaviour behave, Parameters param)
    {
        // The senses are enabled before body and param are set, so an event raised during this
        // call would see them unset.
        EnableSight(true);
        EnableTouch(true);
        body = behave;
        this.param = param;
    }

    public virtual void StopBrain()
    {
        EnableSight(false);
        EnableTouch(false);
    }

    public virtual void EnableSight(bool enable)
    {
        // A brain may run without sight, but touch must always be assigned.
        if(!sight) return;

        if(enable)
        {
            // Calling this twice with true subscribes twice, so each handler would then run twice
            // per event.
            sight.onSightObject += this.OnSightObject;
            sight.onLostObject += this.OnLostObject;
            sight.enabled = true;
        }
        else
        {
            sight.onSightObject -= this.OnSightObject;
            sight.onLostObject -= this.OnLostObject;
            sight.enabled = false;
        }
    }
    public virtual void EnableTouch(bool enable)
    {
        if(enable)
        {
            touch.onTouchObject += this.OnTouchObject;
            touch.onTouchObjectStay += this.OnTouchObjectStay;
            touch.onTouchObjectExit += this.OnTouchObjectExit;
            touch.enabled = true;
        }
        else
        {
            touch.onTouchObject -= this.OnTouchObject;
            touch.onTouchObjectStay -= this.OnTouchObjectStay;
            touch.onTouchObjectExit -= this.OnTouchObjectExit;
            touch.enabled = false;
        }
    }

    /// <summary>
    /// Called every LateUpdate by AbstractCharacter while it is alive.
    /// </summary>
    public abstract void EvaluateStates();

    //This function is called first, when the brain does detect the body (or a target) in sight
    protected virtual void OnSightObject(Transform inSightObject, float distance, float angle)
    {

    }
    //this is called when the previously seen object is no longer in sight
    protected virtual void OnLostObject(Transform lostObject)
    {

    }
    //This is called when the body is touching something
    protected virtual void OnTouchObject(Collision collision, float angleBetweenObjects)
    {

    }
    //This is called as it stays on touch
    protected virtual void OnTouchObjectStay(Collision collision, float angleBetweenObjects)
    {

    }
    //This is called as it leaves contact with maybe a former attacker?
    protected virtual void OnTouchObjectExit(Collision collision, float angleBetweenObjects)
    {

    }

    //*******Duels methods........
    public abstract void Winning();
}
