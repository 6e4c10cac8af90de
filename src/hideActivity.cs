using UnityEngine;
using Prime31;

public class hideActivity : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Hides the loading dialog that a previous scene left open.
		EtceteraAndroid.hideProgressDialog();
	}
}
