/*
 * On click, stores this gameMode on the GameModeController singleton.
 */
using UnityEngine;

public class SetGameModeOnClick : MonoBehaviour {

	public GameMode gameMode;
	
	void OnClick()
	{
		IZSingleton<GameModeController>.Instance.gameMode = gameMode;
	}
}
