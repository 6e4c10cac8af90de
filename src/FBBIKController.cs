/*
 * Drives FinalIK for the character in LateUpdate, after animation. Look-at aims at the brain's
 * closest sighted target, refreshed every refreshTargetFPS frames, and otherwise drifts to a
 * default point ahead of the character. Below health 5 an amplifier adds an injury weight and
 * running speed drops. OnEnable starts both features and OnDisable shuts them down.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AbstractCharacter))]
public class FBBIKController : MonoBehaviour {

	public RootMotion.FinalIK.FullBodyBipedIK fbbik;
	public AbstractCharacter character;

	public bool debug;

    #region LookAtIK
	private SightSense sightSense;

    [Header("LookAtIK")]
	public bool isLookAtActive = false;

	[Tooltip("Put here the LookAtIK used for aim the target")]
	public RootMotion.FinalIK.LookAtIK lookAt;
	[Tooltip("Put the default transform for aim")]
	public Transform aimLookAt;

	[SerializeField]
	private Transform target;

	private Vector3 targetPos, defaultPos;

	private float lookAtWeight;
	private bool lookAtShuttingDown;
    #endregion

    #region InjuryAmplifierIK
	[Tooltip("put here the amplifier used for the injury modifier")]
	public RootMotion.FinalIK.Demos.Amplifier amplifier;
	
	private bool injuryShuttingDown;
    #endregion

	/// <summary>
	/// Lerp rate per second; at 60 fps a damping of 5 moves about 8% of the remaining distance each
	/// frame.
	/// </summary>
	public float damping = 5f;

	/// <summary>
	/// Counted in frames, not per second: the target is refreshed every 16 frames.
	/// </summary>
	public int refreshTargetFPS = 16;

    [Header("InjuryIK")]
	public bool isAmplifierActive = true;

	void OnEnable()
	{
		// Requires character and its brain to be set before this component is enabled.
		sightSense = character.brain.sight;

		if (isLookAtActive)
		{
			InitLookAt();
		}
		else
		{
			lookAt.Disable();
		}

		InitInjury();
	}

	void OnDisable()
	{
		DisableIKs();
	}

	void LateUpdate()
	{

		if (isLookAtActive)
		{
			LookAt();
		}

		InjuryIK();
	}

	public void DisableIKs()
	{
		DisableLookAt();
		DisableInjuryIK();
		if (fbbik)
		{
			fbbik.Disable();
		}
	}


    #region LookAtMethods
	void InitLookAt()
	{
		lookAtShuttingDown = false;
		// Remembers the aim point's initial local offset and uses it as the idle aim.
		defaultPos = aimLookAt.localPosition;
		StartCoroutine(RefreshTarget());
	}

	IEnumerator RefreshTarget()
	{
		// The loop exits only at the next check after DisableLookAt, so shutting down can take up
		// to refreshTargetFPS frames.
		while (!lookAtShuttingDown)
		{
			int fpsCounter = refreshTargetFPS;
			while (fpsCounter > 0)
			{
				fpsCounter--;
				yield return null;
			}
			target = sightSense.closestTarget;
		}
	}

	void LookAt()
	{
		if (target != null && !lookAtShuttingDown)
		{
			targetPos = target.position;
			lookAtWeight = 1f;
		}
		else
		{
            //hardcoded the forward + up given the init default position
			targetPos = transform.position + transform.forward * defaultPos.z + transform.up * defaultPos.y;
			// Weight 0 fades the look-at out while the aim point eases back.
			lookAtWeight = 0f;
		}

		aimLookAt.position = Vector3.Lerp(aimLookAt.position, targetPos, Time.deltaTime * damping);

		lookAt.solver.IKPositionWeight = Mathf.Lerp(lookAt.solver.IKPositionWeight, lookAtWeight, Time.deltaTime * damping);
		lookAt.solver.IKPosition = aimLookAt.position;
	}

	public void DisableLookAt()
	{
		lookAtShuttingDown = true;
	}
    #endregion


    #region InjuryIKMethods
	void InitInjury()
	{
		injuryShuttingDown = false;
		amplifier.enabled = false;
		if (fbbik)
		{
			fbbik.Disable();
		}
	}

	void InjuryIK()
	{
        
		// Once DisableInjuryIK runs, this stays off until InitInjury runs again in OnEnable.
		if (character.param.health < 5 && !injuryShuttingDown)
		{
            
			if (isAmplifierActive)
			{
				if (!amplifier.enabled)
				{
					amplifier.enabled = true;
					fbbik.enabled = true;
				}

				//protect the ik from health = 0 hit
				if (character.param.health > 0f)
				{
					// Example: health 4 gives 0.25 and health 2 gives 0.5; after clamping the
					// weight reaches 1 only at health 1 or lower.
					float weight = 1f / (character.param.health);

					amplifier.weight = Mathf.Lerp(amplifier.weight, Mathf.Clamp01(weight), Time.deltaTime);
				}
			}
            // Example: speed 8 at health 4 gives 8 × √0.4 ≈ 5.06. At health 2.5 it gives 4, which
            // is the lower clamp of half the base speed.
            float newSpeed = character.param.speed * Mathf.Sqrt(character.param.health / ConstantKey.K_maxHealth);
            character.body.SetSpeedParameter(Mathf.Clamp(newSpeed, character.param.speed * 0.5f, character.param.speed));
		}
	}

	public void DisableInjuryIK()
	{
		injuryShuttingDown = true;
		amplifier.enabled = false;
		if (fbbik)
		{
			fbbik.Disable();
		}
	}
    #endregion

}
