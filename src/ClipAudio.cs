/*
 * Asset pairing a clip name and AudioClip with playback settings, defaulted when none exist.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClipAudio : ScriptableObject {
  public string clipName;
  public AudioSet audioSet;
  public AudioClip audioClip;

  private void OnEnable() {
    if (audioSet == null) {
      audioSet = new AudioSet();
    }
  }
}
