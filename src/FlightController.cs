/*
 * Switches a character between walking and flying. BeginFly and EndFly cross-fade the Animator to
 * a take-off or landing state. Coroutines then swap the Animator's controller after
 * switchToFlyTransitionDuration, and set the shared moving and rising flags after risingDelay or
 * descendingDelay. Update reads those flags and eases the y position toward flyingHeight or toward
 * the height recorded in Awake. Each controller swap also notifies the CharacterBehaviour on the
 * same object.
 */
using System.Collections;
using UnityEngine;

public class FlightController : MonoBehaviour {
	private Animator          animator;
	private RuntimeAnimatorController defaultAnimatorController;
	public AnimatorOverrideController flightAnimatorController;
	private AnimatorOverrideController walkAnimatorController;

	private bool flying     = false;
	private float defaultHeight;
	private float diffHeight;
	private bool moving     = false;
	private bool rising     = false;

	//the time from FLy button pressed to FlightAnimator is Applied
	public float switchToFlyTransitionDuration = 0.05f;

	//how high the character will be flying
	public float flyingHeight  = 2.0f;

	//Delay in seconds from Sky-diving to flying
	public float risingDelay   = 1.0f;

	//Delay in seconds from flying to landing
	public float descendingDelay;

	//Rising / Descending speed
	public float lerpSpeed     = 4.0f;

	CharacterBehaviour currentBehaviour = null;
	private void Awake() {
		animator = GetComponent<Animator>();
		defaultAnimatorController = animator.runtimeAnimatorController;
		walkAnimatorController = new AnimatorOverrideController();
		// Wraps the starting controller in an override, so assigning this wrapper later restores
		// the walking animations.
		walkAnimatorController.runtimeAnimatorController = defaultAnimatorController;  
		// Ground height to descend back to; it is read once, so it is the y position when the
		// object wakes.
		defaultHeight = transform.position.y;
		diffHeight = flyingHeight - defaultHeight;
		
		currentBehaviour = gameObject.GetComponent<CharacterBehaviour>();
	}
	
	public float GetAnimationLenght(string name)
	{
		// Returns 0 without an Animator, or when no clip in the current controller has exactly
		// this name; otherwise the first match's length is returned.
		if(animator == false) return 0f;
		
		foreach(AnimationClip clip in animator.runtimeAnimatorController.animationClips)
		{
			Debug.Log(clip);
			if(clip.name == name)
			{
				Debug.Log(clip.length);
				return clip.length;
			}
		}
		return 0f;
	}

	void Update() {
		if(moving) 
		{
			if(rising) 
			{
				Vector3 targetPos = new Vector3(transform.position.x, flyingHeight, transform.position.z);
				// t = deltaTime * lerpSpeed closes a fixed share of the gap each frame: at 60 fps
				// and lerpSpeed 4 that is about 6.7%, so the move is fast at first and slows near
				// the target.
				transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * lerpSpeed);
			}
			else
			{
				Vector3 targetPos = new Vector3(transform.position.x, defaultHeight, transform.position.z);
				transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * lerpSpeed);
			}

		}
	}

	public void SwitchToDefaultController() {
		if (animator != null && defaultAnimatorController != null) 
		{
			animator.runtimeAnimatorController = walkAnimatorController;
		}

		flying = false;
		currentBehaviour.SwitchToFly(false);
	}

	public void SwitchToFlightController() {
		if (animator != null && flightAnimatorController != null) 
		{
			animator.runtimeAnimatorController = flightAnimatorController;
		}

		flying = true;
		currentBehaviour.SwitchToFly(true);
	}

	public void SwitchController() {
		if (flying) {
		  SwitchToDefaultController();
		} else {
		  SwitchToFlightController();
		}
	}

	public void BeginFly() {
		animator.CrossFade(HashID.StateBeginFly, switchToFlyTransitionDuration);
		// With the defaults the controller swaps after 0.05 s but rising starts after 1 s, so the
		// take-off plays on the ground first.
		StartCoroutine(DelayedStartFlightHeight());
		StartCoroutine(DelayedSwitchToFlightController());
	}

	IEnumerator DelayedStartFlightHeight() {
		yield return new WaitForSeconds(risingDelay);
		moving = true;
		rising = true;
	}

	IEnumerator DelayedEndFlightHeight() {
		// descendingDelay has no initializer, so unless it is set in the Inspector it is 0 and the
		// descent starts almost at once.
		yield return new WaitForSeconds(descendingDelay);
		moving = true;
		rising = false;
	}

	IEnumerator DelayedSwitchToFlightController() {
		yield return new WaitForSeconds(switchToFlyTransitionDuration);
		SwitchToFlightController();
	}

	public void EndFly() {
		animator.CrossFade(HashID.StateEndFly, switchToFlyTransitionDuration);
		StartCoroutine(DelayedEndFlightHeight());
		StartCoroutine(DelayedSwitchToDefaultController());
	}

	IEnumerator DelayedSwitchToDefaultController() {
		yield return new WaitForSeconds(switchToFlyTransitionDuration);
		SwitchToDefaultController();
	}
}
