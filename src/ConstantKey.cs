/*
 * Shared constants: PlayerPrefs keys, resource paths, scene names, stat maxima, in-app purchase
 * IDs, layer and tag names, UI messages, player colors and the TNet RFC IDs.
 */
using UnityEngine;

public class ConstantKey
{
	//Player Pref Key
	public const string PP_CharacterName = "CharacterName";
	public const string PP_ImHosting = "ImHosting";
	public const string PP_Premium = "Premium";
    public const string PP_Winner = "Winner";
    public const string PP_Loser = "Loser";
	public const string PP_RemoveAds = "RemoveAds";

    /// <summary>
    /// A space-separated list whose first entry is NONE.
    /// </summary>
    public const string PP_Keys = "NONE RobotSave RobotToLoad isBuilderEnabled";

	//Resources
	public const string R_CharacterPath = "Characters";
	/// <summary>
	/// Resolves to "Characters/Thumbs", the folder DisplayCharacter loads thumbnails from.
	/// </summary>
	public const string R_ChracterThumbPath = R_CharacterPath+"/Thumbs";
	public const string R_CharacterModPath = "CharactersMod";

	/// <summary>
	/// Compared against Application.loadedLevelName, as CharacterBrainLANAR does with S_SnapShare.
	/// </summary>
	public const string S_MainMenu = "0_MainMenu";
	public const string S_TnetSceneName = "3_Level";
	public const string S_TnetSceneNameIAM = "3_Level_IAM";
	public const string S_ServerMenu = "2_ServerMenu";
	public const string S_FinishLevel = "4_FinishLevel";
	public const string S_SnapShare = "5_Snap&Share";
	public const string S_SelectCharacter = "1_SelectCharacter";
	public const string S_LifeSize = "LifeSize";
	public const string S_Customize = "BuilderMenu";

	public const float K_maxStrength = 10f;
	public const float K_maxSpeed = 10f;
	public const float K_maxWeight = 10f;
	/// <summary>
	/// FBBIKController divides health by K_maxHealth to slow injured characters.
	/// </summary>
	public const float K_maxHealth = 10f;

    public const string K_DefaultCharacterName = "TRex";

	//NONE is like starting from 1 not Zero! Inside a String Array!
	//IAP productID
	public const string K_IAP_ID_String = "NONE Premium_1 RemoveAds_2 DinosPack";

	//Tags Layer
	public const string K_DeathLayer = "Death";
	public const string K_CharacterLayer = "Characters";
	public const string K_GUICameraTag = "GUICamera";

	//Button Joystick
	public const string K_RightJoystickCar = "RightJoystickCar";
	public const string K_LeftJoystickCar = "LeftJoystickCar";

	//Matchmaking constant strings
	public const string M_Tracking = "Please, hold the marker in camera view";
	public const string M_TrackingOpponent = "Please wait, your opponent lost the marker";
	public const string M_PlayerJoin = "Please wait, player joining the match";
    
    public const string L_NGUILayer = "GUI";
    
    /// <summary>
    /// Static fields rather than constants, so they can be reassigned at runtime.
    /// </summary>
    public static Color Color_p1 = Color.cyan;
    public static Color Color_p2 = Color.red;

    //RFC
    public const int RFC_OnTrackingFound = 1;
    public const int RFC_OnTrackingLost = 2;
    public const int RFC_OnUpdateTimer = 3;
    public const int RFC_EnableGUI = 4;
    public const int RFC_OnPauseGame = 5;
    public const int RFC_OnUnPauseGame = 6;
    public const int RFC_OnMove = 7;
    public const int RFC_OnGetButtons= 8;
    public const int RFC_OnSyncPosition = 9;
    public const int RFC_OnTakeDamage = 10;
    public const int RFC_OnBlock = 11;
    public const int RFC_OnEnableGUI = 12;
    public const int RFC_OnSpawnPlayer = 13;
    public const int RFC_OnAttack = 14;
    public const int RFC_OnDefend = 15;
    public const int RFC_OnWinning = 16;
    public const int RFC_FinishGame = 17;
    public const int RFC_SafeExit = 18;
    public const int RFC_TrackingLostUpdate = 19;
    public const int RFC_OnRoar = 20;
    public const int RFC_EnableCombat = 30;
    public const int RFC_OnLoadServerMenu = 31;

    /// <summary>
    /// Splits on every access and returns a new array; index 0 is NONE, so "Premium_1" is at index
    /// 1.
    /// </summary>
    public static string[] K_IAP_ID
    {
        get
        {
            string[] result = K_IAP_ID_String.Split(" ".ToCharArray());
            return result;
        }
    }
}
