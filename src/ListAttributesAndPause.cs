/*
 * Field attributes that carry a string list, plus a static pause switch that freezes game time and
 * shows the waiting display until unpaused.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class StringListAttribute : PropertyAttribute 
{
	protected StringListAttribute(){}

	/// <summary>
	/// Splits on single spaces, so "a b" gives two entries and doubled spaces give empty ones.
	/// </summary>
	public StringListAttribute(string element){ this.element = element.Split (" ".ToCharArray()); }

	public StringListAttribute(string[] element){ this.element = element; }

	public string[] element { get ; set; }
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class TagsListAttribute : StringListAttribute{ }

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class ScenesListAttribute : StringListAttribute{}

public static class Pause{
	public static bool isPaused = false;
	public static void PauseGame ( string message  = null )
	{
		// Repeat calls while paused do nothing, so the waiting display starts once.
		if (isPaused) return;
		isPaused = true;
		Time.timeScale = 0f;
		WaitingRoutine.Waiting(message ?? WaitingRoutine.Instance.waitText, WaitingRoutine.Instance.waitingPoints);
	}

	public static void UnPauseGame()
	{
		if (isPaused) ResetPause();
	}

	/// <summary>
	/// Unlike UnPauseGame, this restores normal time even when not paused.
	/// </summary>
	public static void ResetPause()
	{
		isPaused = false;
		Time.timeScale = 1f;
		WaitingRoutine.StopWaiting();
	}
}
