/*
 * Fills the thumbnail panel for a results screen, then after half a second scales it to 1.04 and
 * tints it green for a winner, or scales it to 0.96 and tints it red otherwise.
 */
using UnityEngine;
using System.Collections;
using CallaRio;

public class DisplayCharacterSpecsFinalGUI : DisplayCharacterSpecsWithThumb
{
	public TweenScale tweenPanel;
	public UITexture charNameTexture;
	public UISprite bg;

	/// <summary>
	/// This is an overload, not an override; the base call still runs the thumbnail override.
	/// </summary>
	public void SetCharacterSpec(Parameters character, bool isWinner)
	{
		base.SetCharacterSpec(character);

		StartCoroutine(StartTweens(isWinner));
	}

	IEnumerator StartTweens(bool isWinner)
	{
		yield return new WaitForSeconds(0.5f);

		if (isWinner)
		{
			tweenPanel.to = Vector3.one * 1.04f;
			TweenColor.Begin(bg.gameObject, tweenPanel.duration, Color.green);
			TweenColor.Begin(charNameTexture.gameObject, tweenPanel.duration, Color.green);
		}
		else
		{
			tweenPanel.to = Vector3.one * 0.96f;
			TweenColor.Begin(bg.gameObject, tweenPanel.duration, Color.red);
			TweenColor.Begin(charNameTexture.gameObject, tweenPanel.duration, Color.red);
		}

		tweenPanel.Play(true);
	}
}
