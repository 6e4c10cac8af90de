using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays named clips on start, enable, collision and trigger events, with a shared cooldown across
/// all of them.
/// </summary>
[AddComponentMenu("AudioLogic/AudioEventTrigger")]
public class AudioEventTrigger : MonoBehaviour {
	
	public LayerMask reactionLayer  	    = new LayerMask();
	public string clipName;
	
	public AudioEmitterOption emitSoundAt;
	
	public AudioSet audioSetOverride      	= null;
	public bool toggleAudioSetOverride      = false;
	
	public float waitBeforePlayAgain       	= 0f;
	
	public bool onStart             		= false;
	public AudioEvent startEvent;
	
	public bool onEnable            		= false;
	public AudioEvent enableEvent;
	
	public bool onCollisionEnter        	= false;
	public AudioEvent collisionEnterEvent;
	
	public bool onCollisionExit        		= false;
	public AudioEvent collisionExitEvent;
	
	public bool onTriggerEnter        		= false;
	public AudioEvent triggerEnterEvent;
	
	public bool onTriggerExit        		= false;
	public AudioEvent triggerExitEvent;
	
	/// <summary>
	/// Impact strength must be strictly greater than this value.
	/// </summary>
	public float hitPowerTriggerLimit 		= 1.0f;
	
	private bool ableToPlay 				= true;
	
	void Start ()
	{
		if(onStart)
		{
			// Start and OnEnable pass this object's own transform, so FollowCollider follows this
			// object here.
			PlayOnTrigger ( startEvent, transform );
		}
	}
	
	void OnEnable ()
	{
		// OnDisable muted the triggers and a deactivation stops the cooldown, so they play again
		// from here.
		ableToPlay = true;
		
		if(onEnable)
		{
			PlayOnTrigger ( enableEvent, transform );
		}
	}
	
	void OnDisable ()
	{
		// Only OnEnable or WaitBeforePlay sets ableToPlay back to true after this.
		ableToPlay = false;
	}
	
	/// <summary>
	/// While this runs, every collision and trigger event is ignored for the given number of seconds.
	/// </summary>
	IEnumerator WaitBeforePlay ( float seconds )
	{
		ableToPlay = false;
		
		yield return new WaitForSeconds ( seconds );
		
		ableToPlay = true;
	}
	
	void OnCollisionEnter ( Collision collision )
	{
		// A layer matches only when its bit is already set in reactionLayer, because OR-ing it in
		// then leaves the mask unchanged. For example, layer 8 is bit 256.
		if(onCollisionEnter && 
			ableToPlay && 
			reactionLayer == (reactionLayer | (1 << collision.gameObject.layer)))
		{
			// The impact strength is the relative speed along the first contact normal times the
			// mass. For example, a speed of 2 along the normal with a mass of 3 gives 6, which
			// clears a limit of 1. This reads contacts[0], so it needs at least one contact. Against a
			// body without a rigidbody, such as the ground, this object's own mass is used.
			float power = (Vector3.Dot ( collision.contacts[0].normal, collision.relativeVelocity )) * (collision.rigidbody != null ? collision.rigidbody.mass : GetComponent<Rigidbody>().mass);
			
			// Abs is used so the direction of the normal does not decide whether the sound plays.
			if( Mathf.Abs (power) > hitPowerTriggerLimit )
			{
				PlayOnCollision ( collisionEnterEvent, collision );
			}
		}
	}
	
	void OnCollisionExit ( Collision collision )
	{
		if(onCollisionExit && 
			ableToPlay && 
			reactionLayer == (reactionLayer | (1 << collision.gameObject.layer)))
		{
			// An exit carries no contact, so the whole relative speed counts; a static object, such as
			// a wall, uses the other body's mass.
			float power = collision.relativeVelocity.magnitude * (GetComponent<Rigidbody>() != null ? GetComponent<Rigidbody>().mass : collision.rigidbody.mass);
			
			if( Mathf.Abs (power) > hitPowerTriggerLimit)
			{
				PlayOnCollision ( collisionExitEvent, collision );
			}
		}
	}
	
	void OnTriggerEnter ( Collider other )
	{
		if(onTriggerEnter && 
			ableToPlay && 
			reactionLayer == (reactionLayer | (1 << other.gameObject.layer)))
		{
			PlayOnTrigger ( triggerEnterEvent, other.transform );
		}
	}
	
	void OnTriggerExit ( Collider other )
	{
		if(onTriggerExit && 
			ableToPlay && 
			reactionLayer == (reactionLayer | (1 << other.gameObject.layer)))
		{
			PlayOnTrigger ( triggerExitEvent, other.transform );
		}
	}
	
	void PlayOnCollision ( AudioEvent audioEvent, Collision collision )
	{
		// An empty or null name returns before any cooldown starts, so the next event can still
		// play.
		if(string.IsNullOrEmpty(audioEvent.clipName))
		{
			Debug.LogWarning ("AudioEventTrigger, clipName cannot be played because is null.");
			return;
		}
		
		AudioSet theAudioSetToUse = null;
		// The override set is used only when its toggle is on. Otherwise null is passed.
		theAudioSetToUse = audioEvent.toggleAudioSetOverride ? audioEvent.audioSetOverride : null;
		
		switch (audioEvent.emitSoundAt) {
		
		case AudioEmitterOption.FollowCollider:
			// Whenever maxCapped is nonzero, capped playback follows the other object's transform,
			// whatever emitSoundAt says.
			if( audioEvent.maxCapped != 0 )
				AudioLogic.PlayCapped ( audioEvent.maxCapped, audioEvent.clipName, collision.transform, 0f, false, theAudioSetToUse);
			else
				AudioLogic.Play ( audioEvent.clipName, collision.transform, 0f, false, theAudioSetToUse);
			
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
			
		case AudioEmitterOption.FollowThis:
			if( audioEvent.maxCapped != 0 )
				AudioLogic.PlayCapped ( audioEvent.maxCapped, audioEvent.clipName, collision.transform, 0f, false, theAudioSetToUse);
			else
				AudioLogic.Play ( audioEvent.clipName, transform, 0f, false, theAudioSetToUse);
			
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
			
		case AudioEmitterOption.HitPosition:
			if( audioEvent.maxCapped != 0 )
				AudioLogic.PlayCapped ( audioEvent.maxCapped, audioEvent.clipName, collision.transform, 0f, false, theAudioSetToUse);
			else
				// An exit carries no contact point, so it plays at this object's position.
				AudioLogic.Play ( audioEvent.clipName, collision.contacts.Length > 0 ? collision.contacts[0].point : transform.position, 0f, false, theAudioSetToUse);
			
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;

		case AudioEmitterOption.None:
			if( audioEvent.maxCapped != 0 )
				AudioLogic.PlayCapped ( audioEvent.maxCapped, audioEvent.clipName, collision.transform, 0f, false, theAudioSetToUse);
			else
				AudioLogic.Play ( audioEvent.clipName, 0f, false, theAudioSetToUse);
			
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
		}
	}
	
	void PlayOnTrigger ( AudioEvent audioEvent, Transform other )
	{
		if(string.IsNullOrEmpty(audioEvent.clipName))
		{
			Debug.LogWarning ("AudioEventTrigger, clipName cannot be played because is null.");
			return;
		}
		
		AudioSet theAudioSetToUse = null;
		
		theAudioSetToUse = audioEvent.toggleAudioSetOverride ? audioEvent.audioSetOverride : null;
		
		// This switch reads the component's emitSoundAt, not the one on the event.
		switch (emitSoundAt) {
			
		case AudioEmitterOption.FollowCollider:
			
			AudioLogic.Play ( audioEvent.clipName, other.transform, 0f, false, theAudioSetToUse);
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
			
		case AudioEmitterOption.FollowThis:
			AudioLogic.Play ( audioEvent.clipName, transform, 0f, false, theAudioSetToUse);
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
			
		case AudioEmitterOption.HitPosition:
			// Trigger events carry no contact point, so this plays at this object's position.
			AudioLogic.Play ( audioEvent.clipName, transform.position, 0f, false, theAudioSetToUse);
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
			
		case AudioEmitterOption.None:
			AudioLogic.Play ( audioEvent.clipName, 0f, false, theAudioSetToUse);
			StartCoroutine ( WaitBeforePlay (waitBeforePlayAgain) );
			break;
		}
	}
}
