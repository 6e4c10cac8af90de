/*
 * Starts loading the digitalMagic scene asynchronously when OnFenneLor is called.
 */
using UnityEngine;

public class RFLogoController : MonoBehaviour {

	public void OnFenneLor()
	{
		Application.LoadLevelAsync ("digitalMagic");

	}

}
