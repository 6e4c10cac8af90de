/// <summary>
/// Holds a URL field; OnClick does nothing.
/// </summary>
public class ButtonGoToURL : UnityEngine.MonoBehaviour {

	public string URL;

	public void OnClick()
	{
	}
}
