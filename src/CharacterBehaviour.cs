/*
 * Turns movement, attack and defence requests into Animator parameters and Rigidbody motion, and
 * reads the animator's state back into a BodyState that callers see through State. A brain calls
 * Move, Attack and Defend. Each Update then runs CheckState to derive flags from state and
 * transition hashes, SetState to push forward and turn values, animator speed and friction, and
 * AudioManagement to play footstep sounds and dust. FixedUpdate yaws the Rigidbody from
 * turnAmount, and OnAnimatorMove turns root motion into Rigidbody velocity plus a decaying
 * push-back set by Block or Damage. The active sound library swaps between ground and fly sets.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class CharacterBehaviour : MonoBehaviour
{
    /// <summary>
    /// Tuning values shown in the inspector; the two thresholds gate footstep audio in
    /// AudioManagement and the turn parameter in SetState.
    /// </summary>
    [Serializable]
    public class AdvancedSettings
    {
        [Tooltip("help the character turns faster, encreasing this value encrease the sliding effect on turn...")]
        public float rotationDegreePerSecond = 3.0f;
        [Tooltip("How fast can rotate toward the attack target")]
        public float attackRotationSpeed = 5.0f;
        [Tooltip("help the character turns to the new direction faster")]
        public float directionSpeed = 1.5f;
        public float turnThresold = 0.02f;
        public float forwardThresold = 0.02f;
        /// <summary>
        /// Scales the force given to Block and Damage; with 0.5, a force of (10, 0, 0) becomes a
        /// push of (5, 0, 0).
        /// </summary>
        [Tooltip("If you feel that the force pushback on hit is too low, rise this value")]
        public float forceMultiplier = 0.5f;
        /// <summary>
        /// Starting value of tForce; OnAnimatorMove adds force times the remaining time, so with
        /// 1.0 the push starts near full strength and falls linearly to zero after one second.
        /// </summary>
        [Tooltip("Change this value to change the push back force duration")]
        public float forceDuration = 1.0f;

        /// <summary>
        /// SetFriction puts the high-friction material on the collider when there is no move input
        /// and the zero-friction one otherwise.
        /// </summary>
        public PhysicMaterial zeroFrictionMaterial, highFrictionMaterial;
    }
    [SerializeField]
    public AdvancedSettings advancedSettings;
    protected Animator animator;                          // the animator component
    [SerializeField]
    protected BodyState state;   

    /// <summary>
    /// Foot flags from the previous FootStep call; AudioManagement compares them with the current
    /// ones so a step fires once per foot change rather than every frame.
    /// </summary>
    bool lastRightFoot, lastLeftFoot;
    [SerializeField]
    public ClipsLibrary groundSounds;
    [SerializeField]
    public ClipsLibrary flySounds;
    /// <summary>
    /// Library used for every clip lookup; Awake starts it on groundSounds and SwitchToFly swaps
    /// it.
    /// </summary>
    ClipsLibrary sounds;
    [SerializeField]
    public SoundsName soundsName;
    /// <summary>
    /// Handles returned by AudioLogic, kept so the idle loop and the attack sound can later be
    /// checked or stopped.
    /// </summary>
    SoundsID soundsID;
    protected AudioSet audioSet;

    [Serializable]
    public class SoundsName
    {
        public string attack, idle, damage, hit, hitBlock, block, walk, winning, death;
    }

    [Serializable]
    class SoundsID
    {
        public int attack, idle, damage, hit, hitBlock, block, walk, winning, death;
    }

    /// <summary>
    /// Pool that supplies the dust objects, cast to ParticleScale on each step.
    /// </summary>
    public PoolManager footStepParticle;
    public Vector3 leftFootStepOffset;
    public Vector3 rightFootStepOffset;

    /// <summary>
    /// When set, each step also spawns a dust puff at a back foot, on the side opposite the front
    /// foot that stepped.
    /// </summary>
    public bool isQuadruped;
    public Vector3 leftBackFootStepOffset;
    public Vector3 rightBackFootStepOffset;

    /// <summary>
    /// Last input from Move, zeroed while defending, dying or winning; FixedUpdate only turns and
    /// SetFriction only picks zero friction while it is non-zero.
    /// </summary>
    protected Vector3 moveInput;
    /// <summary>
    /// Set in Move: forward is move.z and turn is move.x scaled by directionSpeed, so (0.4, 0, 0.8)
    /// with 1.5 gives forward 0.8 and turn 0.6.
    /// </summary>
    protected float turnAmount, forwardAmount;
    /// <summary>
    /// Yaw-only rotation chosen in Attack; OnAnimatorMove eases the root rotation toward it while
    /// attacking.
    /// </summary>
    protected Quaternion attackDirection;
    /// <summary>
    /// Push-back vector and its remaining time in seconds, set together by Block and Damage and
    /// decayed in OnAnimatorMove.
    /// </summary>
    protected Vector3 force; protected float tForce;

    protected TouchSense touchSense;

    public float speedDampTime = 0.1f;
    [Range(0.5f, 2.0f)]
    [SerializeField]
    protected float defaultAnimationSpeed = 1f;
    [Range(0.1f, 10.0f)]
    [SerializeField, HideInInspector]
    protected float moveSpeedMultiplier = 1f;       // how much effect does the root motion have on movement
    /// <summary>
    /// Overwritten by SetSpeedParameter; used as the animator speed only while isMoving.
    /// </summary>
    [Range(0.1f, 10.0f)]
    [SerializeField, HideInInspector]
    protected float animSpeedMultiplier = 1f;       // how much effect does the speed paramter have on animation speed

    [Tooltip("Size of the particle, relative to the ModelScaleFactor of 1")]
    public float footStepScaleFactor = 1f;

    public BodyState State { get { return state; } }

    // Use this for initialization
    protected virtual void Awake()
    {
        // A new BodyState replaces the serialized one, so every flag starts false whatever the
        // inspector shows.
        state = new BodyState();
        animator = GetComponent<Animator>();
        touchSense = GetComponent<TouchSense>();

        // The active library must be set first because InitializeSounds initializes whatever
        // sounds refers to.
        sounds = groundSounds;
        InitializeSounds();

        AbstractCharacter character = GetComponent<AbstractCharacter>();
        if (character != null)
        {
            // The inspector value is multiplied in place by the model scale; a value of 2 with a
            // scale factor of 0.5 gives a dust scale of 1.
            footStepScaleFactor = footStepScaleFactor * character.param.scaleModelFactor;
        }
    }

    /// <summary>
    /// Stores the idle handle so OnDisable can stop the loop and AudioManagement can tell whether
    /// it still plays.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Idle sound loops and follows the character, fading in over 0.2 s.
        soundsID.idle = AudioLogic.Play(sounds.GetClip(soundsName.idle), transform, 0.2f, true);
    }

    protected virtual void OnDisable()
    {
        AudioLogic.Stop(soundsID.idle);
    }

    // Update is called once per frame
    void Update()
    {
        // Order matters: SetState and AudioManagement read the flags and foot changes that
        // CheckState has just written.
        CheckState();
        SetState();
        AudioManagement();
    }

    /// <summary>
    /// Lerp clamps its factor to [0, 1], so the yaw rate is rotationDegreePerSecond times
    /// turnAmount times |turnAmount| up to |turnAmount| of 1 and linear beyond; with 3 and 0.5 that
    /// is 0.75 degrees per second, with 3 and 2 it is 6.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // handle player input rotation here
        if (moveInput.z != 0f || moveInput.x != 0f)
        {
            // compute yaw rotation from player input : resulted eulerAngle.y from -advanced.rotation.DeegrePerSecond to +advanced.rotation.DeegrePerSecond, interpolated runtime depending on turnAmount parameter from the brain
            // and apply it as local roation 
            Vector3 turnEuler = Vector3.Lerp(Vector3.zero, new Vector3(0f, advancedSettings.rotationDegreePerSecond * turnAmount, 0f), Mathf.Abs(turnAmount));
            Quaternion turnRotation = Quaternion.Euler(turnEuler * Time.deltaTime);
            // Multiplying on the right applies the yaw in the body's local frame.
            GetComponent<Rigidbody>().rotation = GetComponent<Rigidbody>().rotation * turnRotation;
        }
    }

    /// <summary>
    /// Clears body flags and cuts to the grounded state within 0.01 s, for putting a character back
    /// in play.
    /// </summary>
    public virtual void Reset()
    {
        state.Reset();
        animator.CrossFade(HashID.StateGrounded, 0.01f);
    }

    /// <summary>
    /// Both libraries are initialized here, so SwitchToFly can swap between them later without
    /// further setup.
    /// </summary>
    protected virtual void InitializeSounds()
    {
        sounds.Initialize();
        if (flySounds != null)
            flySounds.Initialize();
        soundsID = new SoundsID();
    }

    protected virtual void AudioManagement()
    {
        // Footsteps fire only with forward input above forwardThresold and only on a frame where a
        // foot flag changed, which FootStep causes about twice per locomotion cycle.
        if (forwardAmount > advancedSettings.forwardThresold)
        {
            if (lastRightFoot != state.isRightFoot || lastLeftFoot != state.isLeftFoot)
            {
                soundsID.walk = AudioLogic.Play(sounds.GetClip(soundsName.walk), transform.position);
                if (AudioLogic.IsPlaying(soundsID.idle))
                {
                    // A step stops the idle loop; the non-moving branch below starts it again
                    // later.
                    AudioLogic.Stop(soundsID.idle, 1.0f);
                }

                // Each offset is set in the dust's current parent space, then the dust is moved
                // under the top of its hierarchy; assigning parent keeps its world position.
                ParticleScale dust = (ParticleScale)footStepParticle.GetObject();
                dust.Scale(footStepScaleFactor);
                if (state.isRightFoot)
                {
                    if (isQuadruped)
                    {
                        ParticleScale backDust = (ParticleScale)footStepParticle.GetObject();
                        backDust.Scale(footStepScaleFactor);
                        backDust.transform.localPosition = leftBackFootStepOffset;
                        backDust.transform.parent = backDust.transform.root;
                    }
                    dust.transform.localPosition = rightFootStepOffset;
                }
                else if (state.isLeftFoot)
                {
                    if (isQuadruped)
                    {
                        ParticleScale backDust = (ParticleScale)footStepParticle.GetObject();
                        backDust.Scale(footStepScaleFactor);
                        backDust.transform.localPosition = rightBackFootStepOffset;
                        backDust.transform.parent = backDust.transform.root;
                    }
                    dust.transform.localPosition = leftFootStepOffset;
                }

                dust.transform.parent = dust.transform.root;
                // Returning skips the idle check on a step frame.
                return;
            }
        }

        // Once the character stops and the idle loop has ended, it is started again, passing 1.0
        // where OnEnable passes 0.2.
        if (!state.isMoving)
        {
            if (!AudioLogic.IsPlaying(soundsID.idle))
                soundsID.idle = AudioLogic.Play(sounds.GetClip(soundsName.idle), transform, 1.0f, true);
        }
    }

    /// <summary>
    /// Takes the fraction of the current loop: above 0 and below 0.5 marks the right foot, 0.5 or
    /// more the left, so 0.3 gives right, 0.7 gives left and exactly 0 gives neither; the previous
    /// flags are saved first for AudioManagement.
    /// </summary>
    void FootStep(float movePercentage)
    {
        lastRightFoot = state.isRightFoot;
        lastLeftFoot = state.isLeftFoot;
        if (state.isMoving)
        {
            // if foot are moving
            state.isLeftFoot = (movePercentage >= 0.5f);
            state.isRightFoot = (movePercentage > 0f && movePercentage < 0.5f);
        }
        else
        {
            // if foot are not moving
            state.isRightFoot = false;
            state.isLeftFoot = false;
        }

    }

    public virtual void CheckState()
    {
        var baseLyrInfo = animator.GetCurrentAnimatorStateInfo(0);
        AnimatorTransitionInfo transInfo = animator.GetAnimatorTransitionInfo(0);
        // Moving means positive forward input while the base layer is in the grounded state, so
        // input during attack or damage states does not count.
        state.isMoving = (forwardAmount > 0 && baseLyrInfo.nameHash == HashID.StateGrounded);

        // Keeps only the fractional part, so a normalized time of 2.3 becomes 0.3 regardless of
        // how many loops have played.
        FootStep(baseLyrInfo.normalizedTime - Mathf.Floor(baseLyrInfo.normalizedTime));

        // Transition hashes are included so a flag is already true while blending into or out of
        // its state.
        state.isAttacking = baseLyrInfo.nameHash == HashID.StateAttackStart
            || baseLyrInfo.nameHash == HashID.StateAttackEnd
            || baseLyrInfo.nameHash == HashID.StateAttackThreat
            || transInfo.nameHash == HashID.TransAttack;
        state.isAttackingThreat = (baseLyrInfo.nameHash == HashID.StateAttackThreat);
        state.isBlocking = baseLyrInfo.nameHash == HashID.StateBlock
        || transInfo.nameHash == HashID.TransStartBlock || transInfo.nameHash == HashID.TransEndBlock;

        state.isDefending = baseLyrInfo.nameHash == HashID.StateDefendWait
            || transInfo.nameHash == HashID.TransDefend;

        state.isDamaging = baseLyrInfo.nameHash == HashID.StateDamage
        || transInfo.nameHash == HashID.TransStartDamage || transInfo.nameHash == HashID.TransEndDamage;
    }

    public virtual void SetState()
    {
        // reset booleans
        if (state.isAttacking)
        {
            // Once the attack state is reached the attack bool is cleared a frame later, so
            // Attack's request acts as a one-shot pulse.
            StartCoroutine(ResetAnimatorBool(HashID.BoolAttack));
        }

        //speed
        if (state.isMoving)
        {
            // Moving uses the speed-derived multiplier; every other state plays at
            // defaultAnimationSpeed.
            animator.speed = animSpeedMultiplier;
        }
        else
        {
            animator.speed = defaultAnimationSpeed;
        }

        // Update animation parameters.
        animator.SetFloat(HashID.FloatForward, forwardAmount, speedDampTime, Time.deltaTime);
        // Turn is damped to zero only when both forward input and lateral input are below their
        // thresholds; otherwise it is clamped to [-1, 1].
        if (forwardAmount < (advancedSettings.forwardThresold) && Mathf.Abs(moveInput.x) < (advancedSettings.turnThresold))
        {
            animator.SetFloat(HashID.FloatTurn, 0, speedDampTime, Time.deltaTime);
        }
        else
        {
            animator.SetFloat(HashID.FloatTurn, Mathf.Clamp(turnAmount, -1, 1), speedDampTime, Time.deltaTime);
        }

        SetFriction();
    }

    IEnumerator ResetAnimatorBool(int boolHashID)
    {
        yield return null;  // wait one frame, doing it next frame after animation calls give smoother muscle configuration transition !
        animator.SetBool(boolHashID, false);
    }

    public virtual void OnAnimatorMove()
    {
        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it's applied.
        Vector3 pushBackForce = Vector3.zero;
        // Push-back is force times the remaining time, and tForce is clamped at zero so the push
        // ends exactly.
        if (tForce > 0f)
        {
            tForce = Mathf.Max(tForce - Time.deltaTime, 0f);
            pushBackForce = force * tForce;
        }

        // Skipped when Time.deltaTime is zero, as when paused, since the velocity below divides by
        // it.
        if (Time.deltaTime > 0)
        {
            // turn toward attack target, using blend tree, it's not done by root motion ...
            if (state.isAttacking)
            {
                animator.rootRotation = Quaternion.Lerp(animator.rootRotation, attackDirection, Time.deltaTime * advancedSettings.attackRotationSpeed);
            }

            // apply move
            GetComponent<Rigidbody>().rotation = animator.rootRotation;
            // Per-frame root-motion displacement becomes a velocity: 0.05 units in 0.02 s with
            // multiplier 1 gives 2.5 units per second.
            Vector3 velocity = (animator.deltaPosition * moveSpeedMultiplier) / Time.deltaTime;
            // Vertical speed is kept from the Rigidbody so gravity is not overwritten by root
            // motion.
            velocity.y = GetComponent<Rigidbody>().velocity.y;
            GetComponent<Rigidbody>().velocity = velocity + pushBackForce;
        }
    }

    public void SetSpeedParameter(float speed)
    {
        // Square-root curve: speed 10 gives 1.5, speed 40 gives 3.0 and speed 2.5 gives 0.75.
        animSpeedMultiplier = Mathf.Sqrt((speed / 10f))*1.5f;         // lower speed attribute mean lower speed multiplier for the animation...
    }

    /// <summary>
    /// High friction holds the body still when there is no input; zero friction lets the
    /// root-motion velocity carry it without drag.
    /// </summary>
    void SetFriction()
    {
        // please read http://www.kinematicsoup.com/news/2016/6/15/building-trust-in-process-root-motion-for-melee-combat to understand friction setting...
        GetComponent<Collider>().material = (moveInput.magnitude == 0) ? advancedSettings.highFrictionMaterial : advancedSettings.zeroFrictionMaterial;

    }

    public virtual void Move(Vector3 move)
    {
        // While defending, moveInput is zeroed, which stops FixedUpdate turning and selects high
        // friction.
        if (!state.isDefending)
        {
            this.moveInput = move;

            forwardAmount = move.z;
            turnAmount = move.x * advancedSettings.directionSpeed;
        }
        else
        {
            this.moveInput = Vector3.zero;
        }

    }

    public virtual void Attack(bool attack, Vector3 direction)
    {
        // Ignored while already attacking, blocking or taking damage, so held attack input does
        // not restart the animation.
        if (attack && !state.isAttacking && !state.isBlocking && !state.isDamaging)
        {
            // The direction is flattened onto the ground plane so only yaw is applied.
            attackDirection = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z), Vector3.up);

            animator.SetBool(HashID.BoolAttack, attack);
            soundsID.attack = AudioLogic.PlayCapped(2, sounds.GetClip(soundsName.attack), transform, 0.0f);
        }
    }

    public virtual void Defend(bool defend)
    {
        // Once dying, defence requests are ignored.
        if (!state.isDying)
        {
            animator.SetBool(HashID.BoolDefend, defend);
        }
    }

    /// <summary>
    /// Plays the block state at once, starts a push-back the same way Damage does, and stops the
    /// attack sound already playing.
    /// </summary>
    public virtual void Block(Vector3 force)
    {
        animator.Play(HashID.StateBlock);

        this.force = force * advancedSettings.forceMultiplier;
        this.tForce = advancedSettings.forceDuration;
        AudioLogic.Stop(soundsID.attack, 0.2f);
        AudioLogic.PlayCapped(2, sounds.GetClip(soundsName.hitBlock), transform, 0.0f);
        AudioLogic.PlayCapped(2, sounds.GetClip(soundsName.block), transform, 0.0f);
    }

    public virtual void Damage(Vector3 force)
    {
        animator.Play(HashID.StateDamage);

        this.force = force * advancedSettings.forceMultiplier;
        this.tForce = advancedSettings.forceDuration;
        AudioLogic.PlayCapped(2, sounds.GetClip(soundsName.damage), transform, 0.0f);
        AudioLogic.PlayCapped(2, sounds.GetClip(soundsName.hit), transform, 0.0f);
    }

    public virtual void Dying(bool canDie)
    {
        // With canDie, input is cleared, the death animation is crossfaded and root motion is
        // turned off; without it only the flag and sound are set and the current animation keeps
        // running.
        if (canDie)
        {
            moveInput = Vector3.zero;
            animator.CrossFade(HashID.StateDeath, 0.1f);
            state.isDying = true;
            animator.applyRootMotion = false;
            AudioLogic.PlayCapped(1, sounds.GetClip(soundsName.death), transform, 0.0f);
        }
        else
        {
            state.isDying = true;
            AudioLogic.PlayCapped(1, sounds.GetClip(soundsName.death), transform, 0.0f);
        }
    }

    public virtual void Winning()
    {
        moveInput = Vector3.zero;
        Roar();
        AIBrainFollowTarget brain = GetComponent<AIBrainFollowTarget>();
        // isWinning is set only when no AIBrainFollowTarget is on the object.
        bool playerControlled = (brain != null);
        if (!playerControlled)
            state.isWinning = true;
        animator.applyRootMotion = false;
    }

    public virtual void Roar()
    {
        animator.CrossFade(HashID.StateWinning, 0.05f);
        AudioLogic.PlayCapped(1, sounds.GetClip(soundsName.winning), transform, 0.0f);
    }

    public void SwitchToFly(bool fly)
    {
        // A request for a library that is null keeps the current one.
        if (fly && flySounds != null)
            sounds = flySounds;
        else if(!fly && groundSounds != null)
            sounds = groundSounds;

    }


}
