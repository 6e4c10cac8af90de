/*
 * Fills a character-selection panel from a Parameters object. It loads the name and stats textures
 * in the system language or falls back to English, replays the fade tweens, and then picks between
 * the play button and the purchase button. That choice depends on whether the character has a
 * premium key and whether IZUtility reports that key as owned.
 */
using UnityEngine;
using CallaRio;

public class DisplayCharacterSpecs : MonoBehaviour
{
    public UISprite blocked;
    public UIButton play;
    public UIButton IAPButton;
    public UITexture charstats, charNameSprite;
    public TweenAlpha charstatsTween, charNameTween;
    public int parameterMultiplier = 1;

    private string currentCountry;

    void Awake()
    {
        //Might not be the recommended technique, but works well
        if (PlayerPrefs.HasKey("CountryCode"))
        {
            currentCountry = PlayerPrefs.GetString("CountryCode");
        }
        else
        {
            currentCountry = "GB";
        }
    }

    public virtual void SetCharacterSpec(Parameters character)
    {
        // The path is built from characterName and the system language's enum name. For example,
        // "Star" on a French system tries "Text/PonyNames/Star_French", and if no texture loads it
        // falls back to "Text/PonyNames/Star_English".
        charNameSprite.mainTexture = Resources.Load("Text/PonyNames/" + character.characterName + "_" + Application.systemLanguage) as Texture;
        if (charNameSprite.mainTexture == null)
        {
            charNameSprite.mainTexture = Resources.Load("Text/PonyNames/" + character.characterName + "_English") as Texture;
        }

        charstats.mainTexture = Resources.Load("Text/Stats/" + character.characterName + "_" + Application.systemLanguage) as Texture;
        if (charstats.mainTexture == null)
        {
            charstats.mainTexture = Resources.Load("Text/Stats/" + character.characterName + "_English") as Texture;
        }

        // Resetting before PlayForward makes the fade restart from its first frame each time
        // another character is shown, not only the first time.
        if(charstatsTween != null)
        {
            charstatsTween.ResetToBeginning();
            charstatsTween.PlayForward();
        }

        if(charNameTween != null){
            charNameTween.ResetToBeginning();
            charNameTween.PlayForward();
        }
        
        
        //Before we would check if it's bought, here we check if it's Premium
        if (blocked)
        {
            // The buttons are switched only when the blocked sprite is assigned; the sprite itself
            // is not shown or hidden here.
            if (!string.IsNullOrEmpty(character.PP_IAP_ID_Premium))
            {
                // Check if is Premium unlock is bought
                if (!CallaRio.IZUtility.GetPremium(character.PP_IAP_ID_Premium))
                {
                    // Locked case: the key is set but not owned, so play is hidden and purchase is
                    // offered.
                    if(play != null)
                        play.gameObject.SetActive(false);
                    if(IAPButton != null)
                         IAPButton.gameObject.SetActive(true);
                }
                else
                {
                    if(IAPButton != null) 
                        IAPButton.gameObject.SetActive(false);
                    if(play != null)
                    {
                        // The level-loading component is enabled before activation, so a button
                        // shown after a purchase can start the game.
                        play.GetComponent<LoadLevelOnClickGameMode>().enabled = true;
                        play.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // An empty or null premium key means a free character, handled the same as an
                // owned one.
                if(IAPButton != null)
                    IAPButton.gameObject.SetActive(false);
                if(play != null)
                {
                    play.GetComponent<LoadLevelOnClickGameMode>().enabled = true;
                    play.gameObject.SetActive(true);
                }
            }
        }

    }

}
