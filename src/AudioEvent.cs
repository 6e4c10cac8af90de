using System;

/// <summary>
/// What AudioEventTrigger plays for one event: the clip, where it sounds, an optional audio set
/// override and a cap on copies playing at once (0: no cap).
/// </summary>
[Serializable]
public class AudioEvent
{
    public string clipName;
    public AudioEmitterOption emitSoundAt;
    public bool toggleAudioSetOverride = false;
    public AudioSet audioSetOverride = null;
    public int maxCapped = 0;
}
