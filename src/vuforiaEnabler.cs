using UnityEngine;
using Vuforia;

/// <summary>
/// Turns Vuforia on or off when the scene starts and, if on, turns it back on when the app regains focus.
/// </summary>
public class vuforiaEnabler : MonoBehaviour {
	public bool isActive = true;
	
	void Start () {
		
		if(isActive){
			if (!VuforiaBehaviour.Instance.isActiveAndEnabled) {
        		VuforiaBehaviour.Instance.enabled = true;
			}
		}else
		{
			VuforiaBehaviour.Instance.enabled = false;
		}
	}
	
	/// <summary>
	/// On regaining focus, turns Vuforia back on only when isActive is set.
	/// </summary>
	void OnApplicationFocus (bool hasFocus) {
		if (hasFocus && isActive && !VuforiaBehaviour.Instance.isActiveAndEnabled) {
			VuforiaBehaviour.Instance.enabled = true;
		}
	}
}
