using UnityEngine;
using Vuforia;

/// <summary>
/// Turns Vuforia on or off when the scene starts and turns it back on when the app regains focus.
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
	/// The parameter hides the field, so focus is re-checked regardless of the isActive setting.
	/// </summary>
	void OnApplicationFocus (bool isActive) {
		if (isActive && !VuforiaBehaviour.Instance.isActiveAndEnabled) {
			VuforiaBehaviour.Instance.enabled = true;
		}
	}
}
