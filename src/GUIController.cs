/*
 * Singleton for the in-match HUD. It hides its own game object on Init and plays the finish-panel
 * tween when FinishGame is called.
 */
using UnityEngine;

public class GUIController : IZSingleton<GUIController> {
	#region components
	public UILabel 		timer;
	public UITweener	tweenFinishPanel;
	#endregion

	//replacement for other Awake function
	public override void Init () {
		EnableGUI (false);
	}
	
	public void EnableGUI (bool enable) {

		gameObject.SetActive (enable);
	}
	
	public void FinishGame (AbstractCharacter winner, AbstractCharacter loser) {
		
		tweenFinishPanel.Play (true);
	}
	
	void FinishFade () {
		
	}
}
