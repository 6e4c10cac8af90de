/*
 * On click, fades out and loads levelName, unless the name is empty or this component is disabled.
 */
using UnityEngine;

public class LoadLevelOnClick : MonoBehaviour {

	[ScenesList]
	public string levelName;

	void OnEnable()
	{
	}

	void OnClick()
	{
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
