/*
 * Serializable bundle of AudioSource playback settings: volume kept within 0..1, output channel,
 * 3D rolloff and distance values, and pitch in whole semitones. Static helpers convert semitones
 * to Unity's pitch multiplier and back. Instances are copied field by field through Reset rather
 * than shared.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioSet
{
  private const float div12 = 0.0833333356f;
  [SerializeField] public float _volume;
  private static float divLog = 1f / Mathf.Log(2f);
  public Channel channel;


  public float volume {
    get {
      return _volume;
    }
    set {
      // Clamp01 holds every stored volume between 0 and 1, so 1.5 becomes 1 and -0.2 becomes 0.
      _volume = Mathf.Clamp01(value);
    }
  }
  
  public AudioRolloffMode rolloffMode;
  public float  dopplerLevel;
  public float  minDistance;
  public float  maxDistance;
  public float  spread;
  public int    pitch;

  public AudioSet()
  {
    Reset();
  }
  public AudioSet(AudioSet audioset)
  {
    Reset(audioset);
  }

  /// <summary>
  /// Default settings: full volume on the Fx channel, linear rolloff from 2 to 500 units, and
  /// unchanged pitch.
  /// </summary>
  public void Reset()
  {
    volume = 1;
    channel = Channel.Fx;
    rolloffMode = AudioRolloffMode.Linear;
    dopplerLevel = 1;
    minDistance = 2;
    maxDistance = 500;
    spread = 1;
    pitch = 0;
  }

  public void Reset(AudioSet audioset)
  {
    volume      = audioset.volume;
    channel     = audioset.channel;    
    rolloffMode = audioset.rolloffMode;
    dopplerLevel= audioset.dopplerLevel;
    minDistance = audioset.minDistance;
    maxDistance = audioset.maxDistance;
    spread      = audioset.spread;
    pitch       = audioset.pitch;
  }

  /// <summary>
  /// Computes 2 raised to semitones/12: 12 gives 2.0, -12 gives 0.5 and 0 gives 1.
  /// </summary>
  public static float PitchConversion(float semiTones)
  {
    return Mathf.Pow(2.0f, semiTones * div12);
  }

  public static float InversePitchConversion(float pitch)
  {
    // The inverse, 12 times log2(pitch): a multiplier of 2 gives 12 semitones and 0.5 gives -12.
    return Mathf.Log(pitch) * divLog * 12f;
  }

  public override string ToString()
  {
    return String.Format("[AudioSet: volume={0} pitch={1} channel={2} ]", volume, pitch, channel);
  }
}
