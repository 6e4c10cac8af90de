/// <summary>
/// Holds a URL field; OnClick opens it.
/// </summary>
public class ButtonGoToURL : UnityEngine.MonoBehaviour {

	public string URL;

	public void OnClick()
	{
		UnityEngine.Application.OpenURL(URL);
	}
}
