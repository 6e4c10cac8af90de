// Stand-in for NGUI's UIFont (UI library): a bitmap font. A font with a replacement stands for the
// replacement (how the game swaps SD/HD/SHD fonts); no glyphs are drawn here.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] UIFont mReplacement;

    public UIFont replacement
    {
        get { return mReplacement; }
        set
        {
            for (UIFont f = value; f != null; f = f.mReplacement)
                if (f == this) { value = null; break; }
            mReplacement = value;
        }
    }
}
