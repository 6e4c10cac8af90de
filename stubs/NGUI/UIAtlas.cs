// Stand-in for NGUI's UIAtlas (UI library): the list of named sprites in one texture. An atlas
// with a replacement answers from the replacement (how the game swaps SD/HD/SHD atlases).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] UIAtlas mReplacement;

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value ?? new List<UISpriteData>(); }
    }

    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            // A chain that would lead back to this atlas is refused.
            for (UIAtlas a = value; a != null; a = a.mReplacement)
                if (a == this) { value = null; break; }
            mReplacement = value;
        }
    }

    /// <summary>The sprite of that name, or null when the atlas has none.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0; i < mSprites.Count; ++i)
            if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
        return null;
    }
}

// Stand-in for NGUI's UISpriteData: one sprite of an atlas, known by its name.
[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
}
