/*
 * Moves a character with a CharacterController from an on-screen joystick, relative to the main
 * camera, and drives its first child's walk and idle animations and a repeating footstep sound.
 * Each Update smooths direction and speed, applies gravity, moves, and turns the character to face
 * its direction. OnPlayAnimation pauses walking while a named clip plays, then resumes it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class walkController : MonoBehaviour {
	
	private float horizontalSpeed;
	private float moveSpeed;
	public float verticalSpeed;
	private NGUIJoystick leftJoystick;
	private bool grounded = false;
	private CharacterController controller;
	private GameObject Robot;
	
	public float speed = 3f; // . The speed when walking
	public float gravity = 20f; // The gravity for the character
	public float smoothSpeed = 10; // The smoothed speed variable
	public float smoothDirection = 10;
	private Vector3 moveDirection = Vector3.zero;
	public float currentSpeed;
	public float speedTrigger = 0.2f;
	public float speedDivision = 1.5f;
	private Vector3 velocity = Vector3.zero;
	public bool isWalking = true;
	public AudioSource genericRoboticSound;
	public AudioSource walkSound;
	private bool isWalkAudioPlaying = true;
	public int stopped;
	public float walkAudioSynch;
	private Animation animationController;
	 
	void Awake () {
		
		 
        moveDirection = transform.TransformDirection(Vector3.forward);
        leftJoystick = FindObjectOfType(typeof( NGUIJoystick)) as NGUIJoystick;
		controller = GetComponent<CharacterController>();
		// The first child has to carry the Animation component with walk and idle clips.
		Robot = gameObject.transform.GetChild(0).gameObject;
		animationController = Robot.GetComponent<Animation>();
		
	}

    private void UpdateSmoothedMovementDirection() {
        Transform cameraTransform = Camera.main.transform;        
        Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
        forward.y = 0;
        forward = forward.normalized;
        // Forward turned 90 degrees about the up axis; forward (0,0,1) gives right (1,0,0).
        Vector3 right = new Vector3(forward.z, 0, -forward.x);
		
		Vector3 targetDirection = leftJoystick.position.x * right + leftJoystick.position.y * forward;

        // Smoothly turn the character
        if (targetDirection != Vector3.zero) {
            // With smoothDirection 10 at 60 frames per second, the direction moves about a sixth
            // of the way each frame; a centered stick keeps the last direction.
            moveDirection = Vector3.Lerp(moveDirection, targetDirection, smoothDirection * Time.deltaTime);
            // Kept at unit length so that moveSpeed alone sets how fast the character goes.
            moveDirection = moveDirection.normalized;
        }
     

        // Smooth the speed based on the current target direction
        float curSmooth = smoothSpeed * Time.deltaTime;

        if (!grounded)
            curSmooth *= 0.5f;
        // A full stick gives magnitude 1 and, with speed 3, a target speed of 3; in the air the
        // speed approaches it at half the rate.
        moveSpeed = Mathf.Lerp(moveSpeed, targetDirection.magnitude * speed, curSmooth);
    }
	
	// Update is called once per frame
    void Update() {
		if(isWalking){
		
			Vector3 horizontalVelocity = controller.velocity;
			horizontalVelocity = new Vector3(controller.velocity.x,0,controller.velocity.z);
			horizontalSpeed = horizontalVelocity.magnitude;

			currentSpeed = GetSpeed();
			if (currentSpeed > speedTrigger) {
				
				animationController["walk"].wrapMode = WrapMode.Loop;
				// Clip speed follows real ground speed; 3 units per second divided by 1.5 plays
				// the clip at double speed.
				animationController["walk"].speed = horizontalSpeed / speedDivision;
				animationController.CrossFade("walk",0.5f);
				
				// isWalkAudioPlaying is false while playWalkAudio runs, so only one footstep
				// coroutine plays at a time.
				if(isWalkAudioPlaying)
				{
					// At speed 3 the volume is 3/40, or 0.075.
					walkSound.volume = currentSpeed / 40;
					StartCoroutine(playWalkAudio());
				}
			}else
			{
				
				animationController["idle"].wrapMode = WrapMode.Loop;
				animationController.CrossFade("idle",1.4f);
			}

			UpdateSmoothedMovementDirection();
			// Apply gravity
			if (grounded) {
				verticalSpeed = 0;
				
				
				
			}
			// Gravity is applied even when grounded, so each move pushes down and keeps
			// CollidedBelow set for the next grounded check.
			verticalSpeed -= gravity * Time.deltaTime;
			
			// Main movement
			Vector3 fVelocity = (moveDirection * moveSpeed) + new Vector3(0, verticalSpeed, 0);
			// Move takes a displacement, so velocity is scaled by frame time.
			fVelocity *= Time.deltaTime;
			CollisionFlags flags = controller.Move(fVelocity);
			grounded = (flags & CollisionFlags.CollidedBelow) != 0;
			
			// Set rotation to the move direction
			transform.rotation = Quaternion.LookRotation(moveDirection);
			
			UpdateSmoothedMovementDirection();
			if (grounded) {
				verticalSpeed = 0;
				
				
				
			}
			
		}
		
		
		 
    }
	
	
	
	
	public void OnPlayAnimation(string animation){
		
		// Stops Update from moving or animating until the routine sets it back.
		isWalking = false;
		genericRoboticSound.Play();
		
		
		StartCoroutine(PlayAnimationRoutine(animation));
	}
	
	IEnumerator PlayAnimationRoutine(string animation) {
        
		animationController[animation].speed = .5f;
		animationController.CrossFade(animation,.5f);
		if(animation =="hero"){
			
			yield return new WaitForSeconds(1.5f);
			
			// The hero clip is played backward at half speed after 1.5 seconds; walking resumes
			// right after it starts.
			animationController[animation].speed = -.5f;
			animationController.Play(animation);
			}else
		{
			// Waits until the clip, played at the speed set above, is over.
			yield return new WaitForSeconds(animationController[animation].length / animationController[animation].speed);
			}
		genericRoboticSound.Play();
		isWalking = true;
    }
	
	 private IEnumerator playWalkAudio()
	{
		
		isWalkAudioPlaying = false;
		walkSound.Play();
		// The gap between steps is the clip length plus walkAudioSynch, which can lengthen or
		// shorten it.
		yield return new WaitForSeconds(walkSound.clip.length + walkAudioSynch);
		walkSound.Stop();
		isWalkAudioPlaying = true;
	}

    public float GetSpeed() {
        return moveSpeed;
    }

    private Vector3 GetDirection() {
        return moveDirection;
    }

}
