/*
 * Lets the player start a new build from a base prefab or open an existing gallery, and passes the
 * choice to the next scene through PlayerPrefs. Awake reads the slot name stored under
 * ppSaveToLoad. ChooseBaseGallery overwrites that slot, then GoBuild waits and loads levelToLoad.
 * Load goes straight there, using the button's tag as the gallery key.
 */
using UnityEngine;
using System.Collections;

public class BuilderLoad : MonoBehaviour {

    public string[] defaultLayoutName;

    public UIButton loadFromSave;

	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	[Tooltip("the playerPrefs key where to store the gallery to load" )]
	public string ppSaveToLoad;
	
	[ScenesList]
	public string levelToLoad;
	
	string savingName;

    public ParticleSystem flare;

    private string activityText;
    private string waitText;
    
    private string currentCountry;

    void Awake()
    {
		savingName = PlayerPrefs.GetString( ppSaveToLoad );


        // The load button only works when the resolved slot already holds saved data.
        loadFromSave.isEnabled = PlayerPrefs.HasKey(savingName);


        if (PlayerPrefs.HasKey("CountryCode"))
        {
            currentCountry = PlayerPrefs.GetString("CountryCode");
        }
        else
        {
            currentCountry = "GB";
        }
    }

    void Start()
    {
        activityText = PlayerPrefs.GetString("activity");
        waitText = PlayerPrefs.GetString("wait");
    }

    public void ChooseBaseGallery()
    {
        Prime31.EtceteraAndroid.showProgressDialog(activityText, waitText);

        InitializeSave(savingName, UIButton.current.tag);

        StartCoroutine( GoBuild() );
    }

    private void InitializeSave( string saveName, string saveValue )
    {
        JSONObject j = new JSONObject( JSONObject.Type.ARRAY );
		JSONObject prefab = new JSONObject();
		prefab.AddField("prefab", saveValue);
		prefab.AddField("isPrefab", true);
        j.Add(prefab);
        
		// Replaces anything already in the slot with an array holding one object, whose prefab is
		// the button tag and whose isPrefab is true.
		PlayerPrefs.SetString(saveName, j.ToString() );
    }

    public void Load()
    {
        LoadGallery(UIButton.current.tag);
    }

    private void LoadGallery(string galleryName)
    {

		PlayerPrefs.SetString(ppSaveToLoad, galleryName);

        NGUIFader.FadeAndLoadLevel(levelToLoad, null);
    }

    private IEnumerator GoBuild()
    {
        OnStopFlare();

        // The scene change starts 1.5 seconds after the flare is stopped, while the progress
        // dialog stays up.
        yield return new WaitForSeconds(1.5f);

        LoadGallery( savingName ); 
    }

    private void OnStopFlare()
    {
        if (flare != null)
        {
            flare.Stop();
        }
    }

}
