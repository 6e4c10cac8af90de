/*
 * Turns NGUI button events and a joystick into input queries for a character. Awake subscribes
 * each configured button by its trigger type. Every click, and every press that doesn't extend the
 * newest command, appends an InputCommand to history. GetButton examines only the newest entry,
 * GetSequenceButtons returns recent entries, and GetAxis reads the joystick. All lookups append
 * playerSuffix to the requested name first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InputController : AbstractInputController {
	
	[Tooltip("The input transform target. Is required only in the GetLook method")]
	public Transform targetTransform;
	public NGUIJoystick joystick;
	[Tooltip("The buttons schema used. Accessed by the buttonName parameter.")]
	public List<UIButtonConfig> buttons;
	/// <summary>
	/// Example: "Jump" with suffix "_P2" matches only the button whose buttonName is "Jump_P2".
	/// </summary>
	public string playerSuffix = string.Empty;
	
	#region awake and destroy
	protected override void Awake () {
		base.Awake();
		
		if (buttons != null) {
			for (int i = 0; i < buttons.Count; i++) {
				// Buttons with any other trigger get no handler, and their input never reaches
				// history.
				if (buttons [i].trigger == UIButtonConfig.Trigger.OnClick) {
					buttons [i].onClickButton += OnClick;
				} else if (buttons [i].trigger == UIButtonConfig.Trigger.OnPress) {
					buttons [i].onPress += OnPress;
				}
			}//end for buttons
		}//end if
	}
	
	void OnDestroy(){
		if (buttons != null) {
			for (int i = 0; i < buttons.Count; i++) {
				// Both handlers are removed from every button, whatever its trigger. Removing a
				// handler that was never added has no effect on a C# delegate.
				buttons [i].onClickButton -= OnClick;
				buttons [i].onPress -= OnPress;
			}//end for buttons
		}//end if
	}
	#endregion
	
	#region on...
	protected override void OnClick () {
		// UIButton.current is the button whose event is being dispatched. The cast assumes every
		// configured button is a UIButtonConfig.
		UIButtonConfig button = (UIButtonConfig) UIButton.current;
		bool isPressionType = (button.trigger == UIButtonConfig.Trigger.OnPress);
		
		// The command counts as the same input for timeWindow seconds after this timestamp.
		InputCommand info = new InputCommand(button.buttonName, Time.time, button.timeWindow, isPressionType); 
		history.Add(info);
	}
	
	protected override void OnPress (bool isPressed) {
		if(isPressed){
			UIButtonConfig button = (UIButtonConfig) UIButton.current;
			if(history.Count != 0) {
				InputCommand lastCommand = history[history.Count - 1];
				float endTime = lastCommand.timestamp + lastCommand.timeWindow;
				
				// Re-pressing the same button within its window refreshes the newest command
				// instead of adding one. Example: window 0.3 s, command at 10.0, pressed again at
				// 10.2. The timestamp becomes 10.2, so the window now ends at 10.5.
				if(lastCommand.buttonName.Equals(button.buttonName) && endTime >= Time.time) {
					history[history.Count - 1].timestamp = Time.time;
					if(!history[history.Count - 1].active) {
						history[history.Count - 1].active = true;
					}
				} else {
					OnClick ();
				}
			} else {
				OnClick();
			}
		}
	}
	#endregion
	
	#region getters & setters
	public override bool GetButton (string playerBtnName){
		// Only the newest history entry is examined, so an older matching command is ignored.
		if (history.Count == 0) return false;
		
		string buttonName = playerBtnName + playerSuffix;
		InputCommand info = history[history.Count - 1];
		if(info.active && info.buttonName.Equals(buttonName)) {
			// A click command is consumed by its first successful read, while a press command
			// keeps reporting true on every call.
			if(!info.isPression) {
			  info.active = false;
			}
			
			return true;
		}
		
		return false;
	}
	
	public override bool GetButton (string playerBtnName, bool alsoUsedClick){
		if (history.Count == 0)return false;
		
		string buttonName = playerBtnName + playerSuffix;
		InputCommand info = history[history.Count - 1];
		if(info.buttonName.Equals(buttonName)) {
			// With alsoUsedClick, the result is true only once the command's window has closed.
			// Example: timestamp 5.0 and window 0.5 give false at 5.3 and true at 5.6. On both
			// paths, a matching name returns without checking the active flag.
			if(alsoUsedClick) return (info.timestamp + info.timeWindow) < Time.time;
			else {
				if(info.active && !info.isPression) {
					info.active = false;
				}
			}
			
			return true;
		}
		
		return false;
	}
					
	public override List<InputCommand> GetSequenceButtons (float timeRange) {
		// Keeps entries whose window is still open or closed at most timeRange seconds ago; the
		// history is left unchanged.
		return history.FindAll(i => i.timestamp + i.timeWindow >= Time.time - timeRange);
	}
	
	public override bool SetButton(string playerBtnName, bool enable, bool force) {
		string buttonName = playerBtnName + playerSuffix;
		UIButtonConfig buttonRef = buttons.Find(i => i.buttonName.Equals(buttonName));
		
		if(buttonRef != null) {
			// Only a real change of state reaches the button, and force chooses ForceButton over
			// SetButton.
			if(buttonRef.isEnabled != enable) {
				if(force) {
					buttonRef.ForceButton(enable);
				}
				else {
					buttonRef.SetButton(enable);
				}
			}
			// True means the button was found, whether or not its state changed.
			return true;
		}
		
		return false;
	}
	
	public override bool SetActiveButton(string playerBtnName, bool showButton){
		string buttonName = playerBtnName + playerSuffix;
		UIButtonConfig buttonRef = buttons.Find(i => i.buttonName.Equals(buttonName));
		
		if(buttonRef != null) {
			buttonRef.gameObject.SetActive(showButton);			
			return true;
		}
		
		return false;
	}
	
	public override float GetAxis (string playerAxisName) {
		
		string axisName = playerAxisName + playerSuffix;
		// Matching is by substring. Any name containing "Horizontal" reads joystick x, one
		// containing "Vertical" reads y, and all other names give 0.
		if(axisName.Contains("Horizontal")) {
			return joystick.position.x;
		} 
		else if(axisName.Contains("Vertical")) {
			return joystick.position.y;
		} 
		
		return 0;
	}
	#endregion
	
	public bool SubscribeButtonClickCallback(string playerBtnName, EventDelegate callback) {
		string buttonName = playerBtnName + playerSuffix;
		UIButtonConfig buttonRef = buttons.Find(i => i.buttonName.Equals(buttonName));
		
		if(buttonRef != null) {
			// Adds the callback to the button's own NGUI onClick list, which is separate from the
			// history mechanism above.
			buttonRef.onClick.Add(callback);
			return true;
		}
		
		return false;
	}
	
	public bool UnSubscribeButtonClickCallback(string playerBtnName, EventDelegate callback) {
		string buttonName = playerBtnName + playerSuffix;
		UIButtonConfig buttonRef = buttons.Find(i => i.buttonName.Equals(buttonName));
		
		if(buttonRef != null) {
			buttonRef.onClick.Remove(callback);
			return true;
		}
		
		return false;
	}
}
