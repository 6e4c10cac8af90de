/*
 * On click, fades to the scene that GameModeController.LevelToLoad returns, unless it is empty or
 * this component is disabled.
 */
using UnityEngine;

public class LoadLevelOnClickGameMode : MonoBehaviour {

	private string levelName;
	
	void OnEnable()
	{
	}
	
	void OnClick()
	{
		levelName = GameModeController.LevelToLoad();
		
		
		if (string.IsNullOrEmpty(levelName))
		{
			return;
		}
		
		if (enabled)
		{
			NGUIFader.FadeAndLoadLevel(levelName);
		}
	}

}
