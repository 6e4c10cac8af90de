/*
 * Closes any leftover progress dialog and shows the localized text image for name, for example
 * Text/Various/slot_French, falling back to the _English image when that one does not exist.
 */
using UnityEngine;
using Prime31;

public class BuilderMainMenuController : MonoBehaviour
{
	string currentCountry;
	
	public UITexture textSprite;
	
	public string name = "slot";
	
	private void Start(){

		EtceteraAndroid.hideProgressDialog();
		
		textSprite.mainTexture = Resources.Load ("Text/Various/" + name + "_" + Application.systemLanguage) as Texture;
        if (textSprite.mainTexture == null)
        {
            textSprite.mainTexture = Resources.Load("Text/Various/" + name + "_English") as Texture;
        }
    }
}
