/*
 * Serializable, named, ordered list of ClipAudio entries with the settings AudioObj reads for
 * playback: fade time, play option and start track. An empty name is replaced by a generated
 * unique one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioPlaylist {
  public float fadeTime;
  public bool crossFade;
  
  [SerializeField] public PlaylistOption option;
  public List<ClipAudio> playlist;
  public int startTrack;

  [SerializeField]
  public string playlistName;

  public AudioPlaylist(string name) {
    if (string.IsNullOrEmpty(name)) {
      // A fresh GUID suffix gives each unnamed playlist a distinct name, which the name-keyed
      // dictionary in ClipsLibrary requires.
      playlistName = "Playlist" + Guid.NewGuid().ToString();
    } else {
      playlistName = name;
    }
    playlist = new List<ClipAudio>();
  }

  public AudioPlaylist(string name, List<ClipAudio> playlist) {
    if (string.IsNullOrEmpty(name)) {
      playlistName = "Playlist" + Guid.NewGuid().ToString();
    } else {
      playlistName = name;
    }

    // The given list itself is stored, so changes made through either reference are seen by both.
    this.playlist = playlist;
  }
  public override string ToString() {
    string clipNames = string.Empty;
    for (int i = 0; i < playlist.Count; i++) {
      clipNames += playlist[i].clipName + " ";
    }
    return String.Format("[AudioPlaylist {0} : \n {1}]", playlistName, clipNames);
  }

  /// <summary>
  /// Swaps the two entries rather than shifting the others: with [A, B, C], Move(0, 2) gives [C, B,
  /// A]. Nothing changes when newIndex is out of range.
  /// </summary>
  public void Move(int index, int newIndex) {
    if (newIndex >= 0 && newIndex < playlist.Count) {
      ClipAudio clip = playlist[newIndex];
      playlist[newIndex] = playlist[index];
      playlist[index] = clip;
    }
  }
}
