/*
 * Builds a grid of savingsLimit save slots and sends a tap on one of them to the next scene. Slot
 * names double as PlayerPrefs keys. The tapped slot is stored under ppSaveToLoad. In building mode
 * an empty slot is first seeded with prefabName. GoBuild then waits 1.5 seconds and fades to the
 * next level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuilderMenu : MonoBehaviour {

    public GameObject loadGrid;
    public GameObject prefabLoadButton;

    public ParticleSystem flare;

	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	[Tooltip("the playerPrefs key base name for the new gallery, when save the system will add a progressive number at the end")]
	public string ppSavingNameBase;
	
	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	[Tooltip("the playerPrefs key where to store the gallery to load" )]
	public string ppSaveToLoad;
	
	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	[Tooltip("the playerPrefs key where to store if the building mode is enabled" )]
	public string ppIsBuilderEnabled;

   	[ScenesList]
	[Tooltip("the builderMenu level name to check. If it is true the building mode is true")]
	public string levelBuilderMenu;
	
	[ScenesList]
	public string levelToLoad;
	
	bool isInBuildingMode;

   

    private string activityText;
    private string waitText;
    private string currentCountry;

    public string prefabName;

   
	string savingName;
	public int savingsLimit = 10;

	void Awake()
	{

		// This must be set before the slot loop below, because AddSaveSlot reads it to decide
		// whether empty slots stay clickable.
		isInBuildingMode = Application.loadedLevelName.Equals(levelBuilderMenu);

		for(int i  = 0 ; i < savingsLimit; i ++)
		{
			// With base RobotSave and the limit 10, the slots are RobotSave1 to RobotSave10, and
			// each name is both the button name and the PlayerPrefs key.
			AddSaveSlot(ppSavingNameBase + (i+1).ToString(), new EventDelegate(LoadChooseGallery));
		}

		//let other know if it's in building mode
		PlayerPrefs.SetInt(ppIsBuilderEnabled, isInBuildingMode ? 1 : 0);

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

    private void AddSaveSlot(string name, EventDelegate callback)
    {

        GameObject newBtn = NGUITools.AddChild(loadGrid, prefabLoadButton);
        newBtn.name = name;
        UILabel newLabel = newBtn.GetComponentInChildren<UILabel>();

		// A slot named RobotSave3 is labelled 03.
		newLabel.text = name.Replace("RobotSave", "0");

        UIButton newButton = newBtn.GetComponent<UIButton>();
        newButton.onClick.Add(callback);

        //the save exists
		if(PlayerPrefs.HasKey(name))
        {
            newButton.defaultColor = Color.white;
        }
        //the save doesn't exist, the slot is usable only in building mode
        else
        {
            // Only the UIButton component is switched here. In building mode an empty slot stays
            // clickable but still shows the 30% alpha tint.
            newButton.enabled = isInBuildingMode;
            newButton.defaultColor = new Color(1,1,1,0.3f);
        }
        // Applies defaultColor at once rather than tweening to it.
        newButton.UpdateColor(true);
    }

    public void LoadChooseGallery()
    {

        Prime31.EtceteraAndroid.showProgressDialog(activityText, waitText);

		savingName = UIButton.current.name;
		// Written before any seeding, so it is stored even when the slot already exists.
		PlayerPrefs.SetString(ppSaveToLoad, UIButton.current.name);

        //if it's build mode and no saving exists, create it
		if(isInBuildingMode && !PlayerPrefs.HasKey(savingName))
        {

            // Seeds the slot in the same one-entry array format used by BuilderLoad, with
            // prefabName as the prefab.
            InitializeSave( savingName, prefabName); 
        }

        StartCoroutine(GoBuild());
    }

    private void InitializeSave(string saveName, string saveValue)
    {
        JSONObject j = new JSONObject(JSONObject.Type.ARRAY);
		JSONObject prefab = new JSONObject();
		prefab.AddField("prefab", saveValue);
		prefab.AddField("isPrefab", true);
        j.Add(prefab);
        
		PlayerPrefs.SetString(saveName, j.ToString() );
    }

    private void LoadGallery(string galleryName)
    {
		PlayerPrefs.SetString (ppSaveToLoad, galleryName);
    }

    private IEnumerator GoBuild()
    {
        OnStopFlare();

        yield return new WaitForSeconds(1.5f);

        if(isInBuildingMode)
		{
			// Stores the same slot name under ppSaveToLoad that LoadChooseGallery already wrote.
			LoadGallery( this.savingName ); 
		}

        // From the RobotControlMenu scene the target is always RobotControl, whatever levelToLoad
        // says.
        if (Application.loadedLevelName == "RobotControlMenu")
        {
            NGUIFader.FadeAndLoadLevel("RobotControl", null);
        }
        else
        {
            NGUIFader.FadeAndLoadLevel(levelToLoad, null);
        }
    }

    private void OnStopFlare()
    {
        if (flare != null)
        {
            flare.Stop();
        }
    }

}
