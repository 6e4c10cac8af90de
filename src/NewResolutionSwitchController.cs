using UnityEngine;

public class NewResolutionSwitchController : MonoBehaviour {
    public UIAtlas ReferenceAtlas;
    public string SDAtlasName;
    public string HDAtlasName;
    public string SHDAtlasName;

    public UIFont ReferenceFont;
    public string SDFontName;
    public string HDFontName;
    public string SHDFontName;


    private UIAtlas ReplacementAtlas;
    private UIFont ReplacementFont;

    //Debug
    public UILabel screenWidthLabel;
    public UILabel screenHeightLabel;


    public bool disableInEditor = true;
    public int SDResolutionCutOff = 480;
    public int HDResolutionCutOff = 1136;
    public int SHDResolutionCutOff = 2048;

    /// <summary>
    /// Runs once, so later changes in screen size do not switch the set.
    /// </summary>
    void Awake()
    {
        // In the editor with disableInEditor set, nothing changes, not even the debug labels.
        if (disableInEditor && Application.isEditor)
            return;

        int screenHeight = Screen.height;
        int screenWidth = Screen.width;

        if (screenHeightLabel)
        {
            screenHeightLabel.text = screenHeight.ToString();
        }
        if (screenWidthLabel)
        {
            screenWidthLabel.text = screenWidth.ToString();
        }
        // Cutoffs are checked in ascending order and are inclusive. With the default cutoffs, a
        // width of 750 is above 480 but at most 1136, so the code loads "GUI/HD/" plus
        // HDAtlasName. Screen height only feeds the label.
        if (screenWidth <= SDResolutionCutOff)
        {
            ReplacementAtlas = Resources.Load("GUI/SD/" + SDAtlasName, typeof(UIAtlas)) as UIAtlas;
            ReplacementFont = Resources.Load("GUI/SD/" + SDFontName, typeof(UIFont)) as UIFont;
            Debug.Log("Setting texture to SD");
        }
        else if (screenWidth <= HDResolutionCutOff)
        {
            ReplacementAtlas = Resources.Load("GUI/HD/" + HDAtlasName, typeof(UIAtlas)) as UIAtlas;
            ReplacementFont = Resources.Load("GUI/HD/" + HDFontName, typeof(UIFont)) as UIFont;
            Debug.Log("Setting texture to HD");
        }
        else if (screenWidth <= SHDResolutionCutOff)
        {
            ReplacementAtlas = Resources.Load("GUI/SHD/" + SHDAtlasName, typeof(UIAtlas)) as UIAtlas;
            ReplacementFont = Resources.Load("GUI/SHD/" + SHDFontName, typeof(UIFont)) as UIFont;
            Debug.Log("Setting texture to SHD");
        }
        else
        {
            // Widths above SHDResolutionCutOff also get the SHD set.
            ReplacementAtlas = Resources.Load("GUI/SHD/" + SHDAtlasName, typeof(UIAtlas)) as UIAtlas;
            ReplacementFont = Resources.Load("GUI/SHD/" + SHDFontName, typeof(UIFont)) as UIFont;
            Debug.Log("Over SHDResolutionCutOff... Setting texture to SHD!");
        }

        // A name that fails to load (Resources.Load returning null) leaves a null replacement
        // here.
        ReferenceAtlas.replacement = ReplacementAtlas;
        ReferenceFont.replacement = ReplacementFont;

    }
}
