/*
 * Animates a character between its starting size and a larger one, moving its footstep scale and
 * NavMeshAgent stopping distance along with it. Start records each base value and multiplies it by
 * plusScaleMultiplier for the large size. Plus and Minus set targets and distances, and Update
 * moves every value toward its target so that all arrive after animationTime seconds. When the
 * character scale arrives, Update tells the UIElementController which direction finished.
 */
using UnityEngine;

public class LifeSize : MonoBehaviour {

	public float animationTime = 10;
	private float charMinusScale = 1;
	private float charPlusScale = 10;
	public float plusScaleMultiplier = 10;
	
	private float particleMinusScale = 1;
	private float particlePlusScale = 10;
	
	private Vector3 charTargetScale = new Vector3();
	private float particleTargetScale = 1;
	
	private float charScaleDiff = 9;
	private float particleScaleDiff = 9;
	private float aiDistanceDiff = 9;
	
	private NavMeshAgent navMeshAgent;
	private float aiMinusDistance;
	private float aiPlusDistance;
	private float aiTargetDistance;
	
	private CharacterBehaviour behaviour;
	
	private bool rising = false;
	private bool moving = false;
	
	private UIElementController uiElementController;
	
	private void Awake()
	{
		behaviour = GetComponent<CharacterBehaviour>();
		uiElementController = FindObjectOfType(typeof(UIElementController)) as UIElementController;
		navMeshAgent = GetComponent<NavMeshAgent>();
	}
	
	void Start () {
		// Only the x scale is read, and Update writes a uniform scale from it.
		charMinusScale = transform.localScale.x;
		charPlusScale = charMinusScale * plusScaleMultiplier;
		charTargetScale = new Vector3(charMinusScale, charMinusScale, charMinusScale);
		
		if(behaviour != null)
		{
			particleMinusScale = behaviour.footStepScaleFactor;
			particlePlusScale = particleMinusScale * plusScaleMultiplier;
			particleTargetScale = particleMinusScale;
		}
		
		if(navMeshAgent != null)
		{
			aiMinusDistance = navMeshAgent.stoppingDistance;
			aiPlusDistance = aiMinusDistance * plusScaleMultiplier;
			aiTargetDistance = aiMinusDistance;
		}
	}
	
	void Update () {
		if(moving)
		{
			// Each frame's step is deltaTime * diff / animationTime, so any distance takes
			// animationTime seconds: scale 1 to 10 with animationTime 10 moves 0.9 per second.
			transform.localScale = Vector3.one * Mathf.MoveTowards(transform.localScale.x, charTargetScale.x, Time.deltaTime * charScaleDiff / animationTime);
			
			if(behaviour != null)
			{
				behaviour.footStepScaleFactor = Mathf.MoveTowards(behaviour.footStepScaleFactor, particleTargetScale, Time.deltaTime * particleScaleDiff / animationTime);
			}
			
			if(navMeshAgent != null)
			{
				navMeshAgent.stoppingDistance = Mathf.MoveTowards(navMeshAgent.stoppingDistance, aiTargetDistance, Time.deltaTime * aiDistanceDiff / animationTime);
			}

			// Completion is judged from the character scale alone. If the scale already equals the
			// target, diff is 0 and this runs on the first frame.
			if(transform.localScale == charTargetScale)
			{
				moving = false;
				if(!rising && uiElementController != null)
				{
					uiElementController.MinusAnimEnded();
				}
				if(rising && uiElementController != null)
				{
					uiElementController.PlusAnimEnded();
				}
			}
		}
	}

	public void Plus()
	{
		rising = true;
		moving = true;
		
		charTargetScale = new Vector3(charPlusScale, charPlusScale, charPlusScale);
		particleTargetScale = particlePlusScale;
		
		// The distance is measured from the current value, so reversing partway still takes the
		// full animationTime.
		charScaleDiff = charPlusScale - transform.localScale.x;
		
		if(behaviour != null)
		{
			particleScaleDiff = particlePlusScale - behaviour.footStepScaleFactor;
		}
		
		aiTargetDistance = aiPlusDistance;
		if(navMeshAgent != null)
		{
			aiDistanceDiff = aiPlusDistance - navMeshAgent.stoppingDistance;
		}
	}

	public void Minus()
	{
		rising = false;
		moving = true;
		
		charTargetScale = new Vector3(charMinusScale, charMinusScale, charMinusScale);
		particleTargetScale = particleMinusScale;

		charScaleDiff = transform.localScale.x - charMinusScale;
		
		if(behaviour != null)
		{
			particleScaleDiff = behaviour.footStepScaleFactor - particleMinusScale;
		}
		
		aiTargetDistance = aiMinusDistance;
		if(navMeshAgent != null)
		{
			aiDistanceDiff = navMeshAgent.stoppingDistance - aiMinusDistance;
		}
	}

	public void ChangeSize()
	{
		// Plus and Minus set rising again themselves; this toggle only chooses which of them to
		// call.
		rising = !rising;
		moving = true;
		
		if(rising)
		{
			Plus();
		}
		else
		{
			Minus();
		}
	}

}
