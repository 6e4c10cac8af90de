/*
 * Handles the fly and life-size buttons for the current character and its pet, passing presses to
 * the character's FlightController or LifeSize and keeping the two buttons from being used
 * together. Each press disables its own button. The fly button returns after a fixed 1.5 s, while
 * the life-size button returns only when LifeSize calls PlusAnimEnded or MinusAnimEnded. Flying
 * disables life size, and the large size disables flying until MinusAnimEnded.
 */
using UnityEngine;
using System.Collections;

public class UIElementController : MonoBehaviour {
	
	public TweenPosition characterMovementJoystick;
	public UIButton lifeSizeButton;
	public UIButton petAnimationButton;
	public UIButton flyButton;

	public GameObject minusIcon;
	public GameObject plusIcon;

	public GameObject flyIcon;
	public GameObject landIcon;

	public GameObject character;
	public GameObject pet;

	private bool lifeSize = false;
	private bool flying   = false;

	void Start(){
		if(character != null) {
			AbstractCharacter c = character.GetComponent<AbstractCharacter>();
			if(c != null) {
				if(!c.param.canFly) {
					flyButton.gameObject.SetActive(false);
				}
			}	
		}
	}
	
	public void SetCharacter(GameObject character, bool canFly)
	{
		this.character = character;
		AbstractCharacter c = character.GetComponent<AbstractCharacter>();
		if(c != null) {
			// The fly button follows canFly only when the object has an AbstractCharacter;
			// otherwise its visibility is left unchanged.
			flyButton.gameObject.SetActive(canFly);
		}
	}

	public void FlyButton() {
		if(!flying) {
			Fly();
		}
		else {
			Land();
		}

		EnableFlyButton(false);
		StartCoroutine(WaitForFlyAnimationEnded());
	}

	public void Fly() {
		flyIcon.SetActive(false);
		landIcon.SetActive(true);
		EnableLifeSizeButton(false);
		flying = true;
		FlightController controller = character.GetComponent<FlightController>();
		if(controller != null) {
			controller.BeginFly();
		}
	}

	public void Land() {
		flyIcon.SetActive(true);
		landIcon.SetActive(false);
		flying = false;
		FlightController controller = character.GetComponent<FlightController>();
		if(controller != null) {
			controller.EndFly();
		}
	}

	// Wait for the current anim be ended
	IEnumerator WaitForFlyAnimationEnded() {
 		FlightController controller = character.GetComponent<FlightController>();
		float wait = 1.5f;
		yield return new WaitForSeconds(wait);		
		EnableFlyButton();
		// After landing the life-size button is enabled again; while flying it stays disabled, as
		// Fly left it.
		if(!flying) {
			EnableLifeSizeButton();
		}
	}

	public void LifeSizeButton()
	{
		if(!lifeSize)
		{
			Plus();
		}
		else
		{
			Minus();
		}
		EnableLifeSizeButton(false);
	}

	public void Minus()
	{
		if(character != null) 
		{
			LifeSize l = character.GetComponent<LifeSize>();
			if(l != null)
			{
				l.Minus();
			}
		}
		if(pet != null) 
		{
			LifeSize l = pet.GetComponent<LifeSize>();
			if(l != null)
			{
				pet.SetActive(true);
			}
		}
		lifeSize = false;
	}
	
	public void Plus()
	{
		if(character != null) 
		{
			LifeSize l = character.GetComponent<LifeSize>();
			if(l != null)
			{
				l.Plus();
			}
		}
		if(pet != null) 
		{
			LifeSize l = pet.GetComponent<LifeSize>();
			if(l != null)
			{
				// The pet is hidden while the character is large and shown again by Minus, in each
				// case only if the pet has a LifeSize component.
				pet.SetActive(false);
			}
		}
		EnableFlyButton(false);
		lifeSize = true;
	}

	private void EnableLifeSizeButton(bool enable = true)
	{
		lifeSizeButton.isEnabled = enable;
		
		if(!enable)
		{
			// The second SetState argument applies the look at once, so the button appears
			// disabled in the same frame.
			lifeSizeButton.SetState(UIButtonColor.State.Disabled, true);
		}
		else
		{
			lifeSizeButton.SetState(UIButtonColor.State.Normal, true);
		}
	}
	
	private void EnableFlyButton(bool enable = true) {
		flyButton.isEnabled = enable;
		
		if(!enable)
		{
			flyButton.SetState(UIButtonColor.State.Disabled, true);
		}
		else
		{
			flyButton.SetState(UIButtonColor.State.Normal, true);
		}
	}

	public void PlusAnimEnded()
	{
		EnableLifeSizeButton();
		minusIcon.SetActive(true);
		plusIcon.SetActive(false);
	}
	
	public void MinusAnimEnded()
	{
		EnableLifeSizeButton();
		EnableFlyButton();
		minusIcon.SetActive(false);
		plusIcon.SetActive(true);
	}
}
