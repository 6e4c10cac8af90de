/*
 * Wraps a UI button with a one-shot click latch and a cooldown. OnClick disables the button, and
 * the owner must call Update every frame, which turns it back on once timeBeforeNextButton seconds
 * have passed.
 */
using UnityEngine;

[System.Serializable]
public class ButtonConfig {
	public UIButton	button;
	public string	name;
	[Range (0.001f, 60f)]
	public float	timeBeforeNextButton = 2.5f;
	private bool 	_isClicked;
	float 			elapsedTime = 0;
	
	public delegate void OnClickButton();
	public event OnClickButton onClick;
	
	public bool isClicked {
		get { return _isClicked; }
	}
	
	public void OnClick() {
		
		Debug.Log ("OnClick " + name);
		if (!button.isEnabled)	return;

		_isClicked = true;
		if (onClick != null) {
			onClick();
			// When listeners exist, the click is consumed at once, so UseButton only reports
			// clicks that nobody handled.
			_isClicked = false;
		}
		
		button.isEnabled = false;
	}
	
	public bool UseButton(){
		if (_isClicked) {
			_isClicked = false;
			return true;
		}
		return false;
	}
	
	public void Update(){
		if(!button.isEnabled) {
			if(elapsedTime < timeBeforeNextButton) {
				elapsedTime += Time.deltaTime;
			} else {
				_isClicked = false;
				button.isEnabled = true;
				elapsedTime = 0;
			}
		}
	}
}
