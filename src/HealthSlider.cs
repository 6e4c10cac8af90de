using UnityEngine;

/// <summary>
/// Smoothly moves an NGUI slider toward the parent character's health and tints it by player slot.
/// </summary>
public class HealthSlider : MonoBehaviour
{
	private AbstractCharacter character;
	private UISlider healthSlider; //Ngui element
	public float dampingFactor = 2.0f;
	
	void Start ()
	{
		character = GetComponentInParent<AbstractCharacter>();
		healthSlider = GetComponent<UISlider>();
		
		//set the color for the respective player
		Color color = character.brain.tno.isMine == TNManager.isHosting ? ConstantKey.Color_p1 : ConstantKey.Color_p2;
		//the foreground widget has an alpha of 1.0, so we need to modify acordingly the color alpha
		color.a *= 0.5f; //half the value is enough
		healthSlider.foregroundWidget.color = color;
		
	}
	
	void Update ()
	{
		// The slider is full at 10 health, e.g. health 5 gives 0.5; it eases toward that value at
		// dampingFactor per second, clamped to 0..1.
		healthSlider.value = Mathf.Clamp01(Mathf.Lerp(healthSlider.value, character.param.health/ConstantKey.K_maxHealth, Time.deltaTime * dampingFactor));
	}
}
