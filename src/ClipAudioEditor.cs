/*
 * Serializable editor row state: clip, selection, wave toggle and GUI rectangle.
 */
using UnityEngine;
using System;

[Serializable]
public class ClipAudioEditor {
  public ClipAudio runtimeClip;
  public bool rowSelected;
  public bool toggleWave;
  public Rect rectGUI;
}
