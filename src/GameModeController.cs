/*
 * Keeps the chosen game mode alive across scene loads and maps it to the scene to load. SnapShare,
 * LANMode and Customize each have a scene, and any other mode yields null.
 */
using UnityEngine;

public class GameModeController : IZSingleton<GameModeController> {
	public GameMode gameMode = GameMode.LANMode;
	
	public override void Init(){
		DontDestroyOnLoad (gameObject); //persist
	}
	
	public static string LevelToLoad () {
		if(IZSingleton<GameModeController>.Instance.gameMode == GameMode.SnapShare) {
			return "5_Snap&Share";
		}
		if(IZSingleton<GameModeController>.Instance.gameMode == GameMode.LANMode) {
			return "2_ServerMenu";
		}
		if(IZSingleton<GameModeController>.Instance.gameMode == GameMode.Customize) {
			return "BuilderMenu";
		}
		
		return null;
	}
}
