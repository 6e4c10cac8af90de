/*
 * Adds a thumbnail to the specs panel. With autoLoadFromPlayerPrefs set, Start fills the panel
 * from IZUtility.GetCharacterParameterFromPP.
 */
using UnityEngine;
using CallaRio;

public class DisplayCharacterSpecsWithThumb : DisplayCharacterSpecs
{
    public UITexture thumb;
    public bool autoLoadFromPlayerPrefs;

    void Start()
    {
        if (autoLoadFromPlayerPrefs)
        {
            Parameters character = CallaRio.IZUtility.GetCharacterParameterFromPP();
            SetCharacterSpec(character);
        }
    }

    /// <summary>
    /// The base method runs first; the thumb comes from Characters/Thumbs plus characterThumbPath.
    /// </summary>
    public override void SetCharacterSpec(Parameters character)
    {
        base.SetCharacterSpec(character);

        if (thumb)
        {
            thumb.mainTexture = (Texture2D)Resources.Load("Characters/Thumbs/" + character.characterThumbPath, typeof(Texture2D));
        }
    }
}
