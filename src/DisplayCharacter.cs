/*
 * Fills one character entry in the selection menu: name, thumbnail from Characters/Thumbs, index,
 * and a lock sprite shown when the premium key is set but not owned.
 */
using UnityEngine;

public class DisplayCharacter : MonoBehaviour
{

    public UILabel charName;
    public UITexture thumb;
    public UISprite blocked;
    public int index;

    public void SetCharacter(string characterName, string thumbPath, int index, string PremiumKey)
    {
        charName.text = characterName;
        // Resources.Load returns null for a missing thumbnail, which leaves the texture empty.
        thumb.mainTexture = (Texture2D)Resources.Load(ConstantKey.R_ChracterThumbPath + "/" + thumbPath, typeof(Texture2D));
        this.index = index;

        // An empty or null key means the character is free and never shows as locked.
        if (!string.IsNullOrEmpty(PremiumKey))
        {
            blocked.gameObject.SetActive(!CallaRio.IZUtility.GetPremium(PremiumKey));
        }
        else
        {
            blocked.gameObject.SetActive(false);
        }

    }
}
