/*
 * Drives one pooled AudioSource through a small state machine. Play or PlayPlaylist configure the
 * source from an AudioSet and set the state to playing. Update then handles start delays,
 * following a target transform, volume fades and the end of each clip. Stopping takes two steps:
 * Stop only marks the state, and the next Update halts the source, raises onPlayEnd with the clip
 * or playlist name and clears the clip, playlist and override settings. Playlists advance in
 * Update, which calls _PlayPlaylistTrack whenever the source goes quiet. Enabling and disabling
 * the object add it to and remove it from the AudioLogic pool.
 */
#region
using UnityEngine;
#endregion

[RequireComponent(typeof (AudioSource))]
public class AudioObj : MonoBehaviour
{
    /// <summary>
    /// Volume before channel normalization; the AudioSource receives the value returned by
    /// AudioLogic.NormalizeVolume for the current channel.
    /// </summary>
    private float _defaultVolume;
    /// <summary>
    /// Set from the AudioSet in SetAudioSource and used by the defaultVolume setter when it
    /// normalizes volume.
    /// </summary>
    [HideInInspector] public Channel channel;

    private AudioPlaylist _playlist;
    private ClipAudio _clip;
    private int _id;
    private AudioSet _audioSet;
    private AudioState state;

    /// <summary>
    /// True until the first playlist track has started, so only that track gets the playlist's
    /// fade-in.
    /// </summary>
    private bool isFirstPlay = true;
    private bool follow;
    private Transform target;
    /// <summary>
    /// Seconds the source has been audible since the last _Play; it grows only while the source is
    /// playing and is reset when a non-playlist clip ends.
    /// </summary>
    private float timePlaying;
    /// <summary>
    /// Loop flag for the current play; SetAudioSource copies it into AudioSource.loop, so it must
    /// be set before audioSet is assigned.
    /// </summary>
    private bool tempLoop;
    /// <summary>
    /// Volume at the moment a fade began; Update lerps from it to targetVol.
    /// </summary>
    private float startVolume = 1.0f;
    private float fadeTime;

    private bool isFading;
    /// <summary>
    /// Set while a fade-out started by Stop(fadeOutTime) runs, so a second fading stop falls
    /// through to an immediate Stop().
    /// </summary>
    private bool isStopping;
    private bool isPlaylistPlaying;
    /// <summary>
    /// Index of the current playlist track; PlayPlaylist sets it one below the start track because
    /// SelectNextTrack increments before use.
    /// </summary>
    private int playingNowIndex;
    /// <summary>
    /// Counts arrivals at startTrack in onceContinuous mode; the second arrival ends a non-looping
    /// playlist.
    /// </summary>
    private int continuousPlayCounter;
    private bool playlistLoop;
    /// <summary>
    /// A single reused AudioSet passed as the override for every playlist track; fades and
    /// SetVolume write its volume, so the next track starts at the same level.
    /// </summary>
    private AudioSet playlistAudioSetOverride;

    /// <summary>
    /// Seconds left before a delayed source resumes; counted down in Update only while
    /// isDelayEnabled is set.
    /// </summary>
    private float delay;
    private bool isDelayEnabled;

    /// <summary>
    /// Fade position from 0 to 1; values of 1 or more end the fade.
    /// </summary>
    private float fadeProgress;
    private float targetVol;

    /// <summary>
    /// Setting this pushes the normalized volume to the AudioSource at once, so channel must
    /// already hold the right value.
    /// </summary>
    public float defaultVolume
    {
        get { return _defaultVolume; }
        set
        {
            _defaultVolume = value;
            GetComponent<AudioSource>().volume = IZSingleton<AudioLogic>.Instance.NormalizeVolume(value, channel);
        }
    }

    [HideInInspector] public AudioPlaylist playlist { get { return _playlist; } }
    [HideInInspector] public ClipAudio clip { get { return _clip; } }
    public int id { get { return _id; } }

    /// <summary>
    /// Assigning a set also applies all of its settings to the AudioSource through SetAudioSource.
    /// </summary>
    public AudioSet audioSet
    {
        get { return _audioSet; }
        set
        {
            _audioSet = value;
            SetAudioSource(value);
        }
    }

    public AudioState State { get { return state; } }
    
    public float PlayingTime { get { return timePlaying; } }

	// Events, fired when specfied sound end playing
	public delegate void OnPlayEnd(int playId, string whatsEnd);
	// <summary>
	// Fired when specified sound ends playing.
	// </summary>
	public event OnPlayEnd onPlayEnd;

    /// <summary>
    /// The override set is created here once and afterwards only reset or copied into, never
    /// replaced.
    /// </summary>
    private void Awake()
    {
        state = AudioState.none;
        playlistAudioSetOverride = new AudioSet();
    }

    /// <summary>
    /// Runs once per frame and acts only in the stop and playing states; none and pause do nothing.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            // Stop() only sets this state, so the AudioSource is halted and onPlayEnd raised one
            // frame later. The event gets the playlist name when a playlist was running, otherwise
            // the clip name.
            case AudioState.stop:
                // Play stop please!
                GetComponent<AudioSource>().Stop();
                if (tempLoop)
                    tempLoop = false;
                state = AudioState.none;

                if (playlist != null)
                {
                    if (onPlayEnd != null)
                    {
						onPlayEnd(id, playlist.playlistName);
                    }
                }
                else
                {
					if (onPlayEnd != null)
					{
						onPlayEnd(id, clip.clipName);
					}
                }
                // Clearing the clip, playlist and override returns the pooled object to an empty
                // state for its next Play.
                _clip = null;
                GetComponent<AudioSource>().clip = null;
                playlistAudioSetOverride.Reset();
                _playlist = null;

                break;

            case AudioState.playing:
                // Do the playing magic
                if (isDelayEnabled)
                {
                    // While delayed, the source stays paused, as set by PlayAfter; once the
                    // countdown reaches 0 it snaps to the followed target and starts, so the sound
                    // begins at the target's position.
                    delay -= Time.deltaTime;
                    if (delay <= 0.0f)
                    {
                        isDelayEnabled = false;
                        delay = 0.0f;
                        if (follow)
                        {
                            if (target != null)
                                transform.position = target.position;
                            else
                                StopFollow();
                        }
                        GetComponent<AudioSource>().Play();
                    }
                }
                else
                {
                    if (follow)
                    {
                        if (target != null)
                            transform.position = target.position;
                        else
                            StopFollow();
                    }

                    // A source that has gone quiet has finished its clip. A playlist then moves to
                    // its next track; a single clip without loop moves to stop and is finished on
                    // the next frame.
                    if (!GetComponent<AudioSource>().isPlaying)
                    {
                        if (_playlist != null)
                            _PlayPlaylistTrack();
                        else
                        {
                            if (!GetComponent<AudioSource>().loop)
                                state = AudioState.stop;
                            timePlaying = 0.0f;
                        }
                    }
                    else
                    {
                        timePlaying += Time.deltaTime;
                    }

                    if (isFading)
                    {
                        // Any fade that reaches volume 0, not only one started by
                        // Stop(fadeOutTime), ends in Stop(); a fade to another volume simply
                        // clears isFading.
                        if (fadeProgress < 1.0f)
                        {
                            // fadeProgress runs from 0 to 1 over fadeTime seconds. With fadeTime 2 at
                            // 60 fps, it grows by about 0.0083 per frame and the fade takes about 120
                            // frames.
                            fadeProgress += 1.0f*Time.deltaTime/fadeTime;
                            // Mathf.Lerp clamps its factor, so an overshooting fadeProgress cannot
                            // pass the target. Example: startVolume 1, targetVol 0 and
                            // fadeProgress 0.25 give 0.75.
                            defaultVolume = Mathf.Lerp(startVolume, targetVol, fadeProgress);

                            // Keeps the shared override volume in step with the fade so the next
                            // playlist track starts at the faded level.
                            if (playlist != null)
                            {
                                playlistAudioSetOverride.volume = defaultVolume;
                            }
                        }
                        else
                        {
                            // If the fade ended its for stopping
                            if (defaultVolume == 0.0f)
                                Stop();
                            else
                            {
                                // If the fade ded because the volume 
                                isFading = false;
                            }
                        }
                    }
                }

                break;

            case AudioState.none:
                break;

            case AudioState.pause:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Stop() only marks the state; the object then leaves the AudioLogic pool until OnEnable adds
    /// it back.
    /// </summary>
    private void OnDisable()
    {
        Stop();
        IZSingleton<AudioLogic>.Instance.RemoveObjectFromPool(this);
    }

    private void OnEnable()
    {
        IZSingleton<AudioLogic>.Instance.AddObjectToPool(this);
    }

    /// <summary>
    /// Copies an AudioSet onto the AudioSource; pitch is stored in semitones and converted to
    /// Unity's multiplier.
    /// </summary>
    public void SetAudioSource(AudioSet audioSet)
    {
        // The channel is set before the volume because the defaultVolume setter normalizes with
        // the channel.
        channel = audioSet.channel;
        defaultVolume = audioSet.volume;

        GetComponent<AudioSource>().loop = tempLoop;
        GetComponent<AudioSource>().pitch = AudioSet.PitchConversion(audioSet.pitch);
        GetComponent<AudioSource>().rolloffMode = audioSet.rolloffMode;
        GetComponent<AudioSource>().minDistance = audioSet.minDistance;
        GetComponent<AudioSource>().dopplerLevel = audioSet.dopplerLevel;
        GetComponent<AudioSource>().maxDistance = audioSet.maxDistance;
        GetComponent<AudioSource>().spread = audioSet.spread;
    }

    /// <summary>
    /// During a playlist the volume also goes into the shared override, so later tracks keep it
    /// instead of resetting.
    /// </summary>
    public void SetVolume(float targetVolume)
    {
        if (_playlist != null)
        {
            playlistAudioSetOverride.volume = targetVolume;
        }
        defaultVolume = targetVolume;
    }

    // Play 
    public void Play(int playId, ClipAudio clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        // Must come before the audioSet assignment, whose setter copies tempLoop into
        // AudioSource.loop.
        tempLoop = loop;

        // Settings come from the override when one is given, otherwise from the clip's own
        // AudioSet; either way they are applied before _Play starts the source.
        if (audioSetOverride != null)
        {
            audioSet = audioSetOverride;
        }
        else
        {
            audioSet = clip.audioSet;
        }
        _Play(playId, clip, fadeInTime, loop);
    }

    /// <summary>
    /// Call after Play: it pauses the already started source, and Update resumes it once the delay
    /// has elapsed. Delays of 0.01 s or less are ignored and the sound plays at once.
    /// </summary>
    public void PlayAfter(float seconds)
    {
        if (seconds > 0.01f)
        {
            GetComponent<AudioSource>().Pause();
            isDelayEnabled = true;
            delay = seconds;
        }
    }

    /// <summary>
    /// Starts the clip immediately. With a fade-in, the volume drops to 0 and fades up to
    /// audioSet.volume; if a fade is already running, it is cancelled and restarted from the
    /// current volume instead.
    /// </summary>
    private void _Play(int playId, ClipAudio audioClip, float fadeInTime, bool loop)
    {
        timePlaying = 0.0f;
        _clip = audioClip;
        GetComponent<AudioSource>().clip = audioClip.audioClip;
        state = AudioState.playing;

        _id = playId;
        GetComponent<AudioSource>().Play();

        if (fadeInTime > 0.0f)
        {
            if (isFading)
                isFading = false;
            else
                defaultVolume = 0.0f;
            Fade(audioSet.volume, fadeInTime);
        }
    }

    // Looping a playlist
    public bool PlayPlaylist(int playId, AudioPlaylist playlist, bool loop, AudioSet audioSetOverride = null)
    {
        // Playlist, id and loop flag are stored before the first track so SelectNextTrack and the
        // stop branch in Update can see them.
        _playlist = playlist;
        _id = playId;
        isPlaylistPlaying = true;
        // With loop, the options that play once start over instead of ending.
        playlistLoop = loop;

        // Set the player to start from specified track
        if (audioSetOverride != null)
        {
            // Values are copied into the shared override set, not referenced, so later changes to
            // the caller's set do not reach the playlist.
            playlistAudioSetOverride.Reset(audioSetOverride);
        }

        continuousPlayCounter = 0;
        // Example: startTrack 2 with 5 tracks gives index 1, and the first SelectNextTrack moves
        // it to 2; startTrack 9 is clamped to 4, giving 3. An empty playlist fails because
        // SelectNextTrack rejects empty lists.
        playingNowIndex = Mathf.Clamp(playlist.startTrack, 0, playlist.playlist.Count - 1) - 1;

        isFirstPlay = true;
        if (_PlayPlaylistTrack())
            return true;

        // A playlist that cannot start is dropped, so the next play of this pooled object is not
        // taken for it.
        _playlist = null;
        return false;
    }

    /// <summary>
    /// Plays the next track chosen by SelectNextTrack through Play with loop off, so each track
    /// ends and Update calls this method again. When no track is selected or the entry is null, the
    /// playlist stops with its fade time and false is returned.
    /// </summary>
    private bool _PlayPlaylistTrack()
    {
        // Play until reach output of the playlist
        if (SelectNextTrack())
        {
            // Just make sure trarck is not null, this should not happend since we are remove a track that
            // is null right after is delete in editor.
            if (_playlist.playlist[playingNowIndex] != null)
            {
                // Only the first track fades in over the playlist fadeTime; later tracks start
                // straight at the override volume.
                if (isFirstPlay)
                {
                    Play(_id, _playlist.playlist[playingNowIndex], _playlist.fadeTime, false, playlistAudioSetOverride);
                    isFirstPlay = false;
                }
                else
                {
                    Play(_id, _playlist.playlist[playingNowIndex], 0.0f, false, playlistAudioSetOverride);
                }
                return true;
            }
            else
                Debug.LogWarning("AudioClip : " + _playlist.playlist[playingNowIndex] + " in playlist: " + _playlist.playlistName + " not exists! Remove it and stop playing");
        }
        StopPlaylist(playlist.fadeTime);
        return false;
    }

    /// <summary>
    /// Returns false when playback has ended (isPlaylistPlaying cleared), no playlist is set, the
    /// list is empty or the option is unknown; otherwise it sets playingNowIndex and returns true.
    /// </summary>
    private bool SelectNextTrack()
    {
        if (isPlaylistPlaying && _playlist != null && _playlist.playlist.Count > 0)
        {
            switch (_playlist.option)
            {
                case PlaylistOption.continuous:
                    // Wraps around forever; with 3 tracks starting at 0 the order is 0, 1, 2, 0, 1
                    // and so on.
                    playingNowIndex++;
                    if (playingNowIndex >= _playlist.playlist.Count)
                        playingNowIndex = 0;
                    return true;
                    
                // Plays each track once. The counter hits 1 on the first arrival at startTrack and
                // 2 after a full cycle, which ends the playlist unless it loops. The check uses the raw
                // startTrack, not the clamped one.
                case PlaylistOption.onceContinuous:
                    playingNowIndex++;
                    if (playingNowIndex >= _playlist.playlist.Count)
                        playingNowIndex = 0;

                    // Example with 3 tracks and startTrack 1: the index goes 0 to 1 (counter 1,
                    // play), 2, 0, then 1 again (counter 2), which ends a non-looping playlist.
                    if (playingNowIndex == _playlist.startTrack)
                    {
                        continuousPlayCounter++;
                        if (continuousPlayCounter > 1 && !playlistLoop)
                        {
                            isPlaylistPlaying = false;
                        }
                        else
                            return true;
                    }
                    else
                        return true;
                    
                    // Reached only when the playlist has ended, so the method falls through to
                    // return false.
                    break;
                    
                case PlaylistOption.continuousRandom:
                    // Random.Range with int arguments excludes the maximum, so any valid index can
                    // come up, including the same track twice in a row.
                    playingNowIndex = Random.Range(0, _playlist.playlist.Count);
                    return true;
                    
                // Plays one random track, then the playlist ends unless it loops.
                case PlaylistOption.onceRandom:
                    playingNowIndex = Random.Range(0, _playlist.playlist.Count);
                    // Clearing the flag makes the next selection return false, so the playlist
                    // ends after this one track.
                    isPlaylistPlaying = playlistLoop;
                    return true;

                // Plays the clamped start track once, or again and again when it loops.
                case PlaylistOption.singleTrack:
                    playingNowIndex = Mathf.Clamp(_playlist.startTrack, 0, _playlist.playlist.Count - 1);
                    isPlaylistPlaying = playlistLoop;
                    return true;
   
                    
                default:
                    break;
            }
        }
        return false;
    }

    //Simple stop without fade
    public bool StopPlaylist()
    {
        // Counters are reset so a later PlayPlaylist starts fresh; the stop itself happens in
        // Update.
        playingNowIndex = 0;
        continuousPlayCounter = 0;
        return Stop();
    }

    // Stop with fade out
    public bool StopPlaylist(float fadeOutTime)
    {
        playingNowIndex = 0;
        continuousPlayCounter = 0;
        return Stop(fadeOutTime);
    }

    // Fade out and stop
    public bool Stop(float fadeOutTime)
    {
        // A fading stop happens only when something is audible and not already stopping: none,
        // pause, a pending delay or a second call fall through to an immediate Stop().
        if (state != AudioState.none && state != AudioState.pause && !isDelayEnabled && !isStopping)
        {
            Fade(0.0f, fadeOutTime);
            isStopping = true;
            return true;
        }
        else
            return Stop();
    }

    /// <summary>
    /// Only marks the state and cancels fading and any delay. Update halts the source and raises
    /// onPlayEnd on the next frame. Returns false if nothing was playing.
    /// </summary>
    public bool Stop()
    {
        // stop fade if playing
        // stop actual sound
        if (state != AudioState.none)
        {
            state = AudioState.stop;
            isFading = false;
            isStopping = false;
            isDelayEnabled = false;
            delay = 0.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a playing object can pause and only a paused one can resume; otherwise both return
    /// false and change nothing.
    /// </summary>
    public bool Pause()
    {
        if (state == AudioState.playing)
        {
            GetComponent<AudioSource>().Pause();
            state = AudioState.pause;
            return true;
        }
        return false;
    }

    public bool UnPause()
    {
        if (state == AudioState.pause)
        {
            GetComponent<AudioSource>().Play();
            state = AudioState.playing;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts a lerp from the current volume to targetVolume, only in the playing state. The
    /// duration is clipped so the fade cannot outlast the clip in real seconds. Example: a 10 s
    /// clip at pitch 2 lasts 5 s; at source time 6 (3 s real) only 2 s remain, so a 4 s fade
    /// becomes 2 s.
    /// </summary>
    public bool Fade(float targetVolume, float _fadeTime)
    {
        if (state == AudioState.playing)
        {
            startVolume = defaultVolume;
            fadeProgress = 0.0f;
            targetVol = targetVolume;
            
            fadeTime = _fadeTime;

            float actualClipLength = GetComponent<AudioSource>().clip.length / GetComponent<AudioSource>().pitch;
            float currentTime = GetComponent<AudioSource>().time / GetComponent<AudioSource>().pitch;

            if (GetComponent<AudioSource>().isPlaying)
            {
                if (fadeTime >= actualClipLength - currentTime)
                {
                    fadeTime = actualClipLength - currentTime;
                }
            }
            else
            {
                // When the source is not playing, for example paused by a delay, the limit is the
                // whole clip length.
                if (fadeTime >= actualClipLength)
                    fadeTime = actualClipLength;
            }
            // A minimum of 0.001 keeps the divisor used in Update above zero, so such a fade
            // completes in a single frame.
            if (fadeTime <= 0)
                fadeTime = 0.001f;
            isFading = true;
            return true;
        }
        return false;
    }

    public void StartFollow(Transform targetToFollow)
    {
        follow = true;
        target = targetToFollow;
    }

    /// <summary>
    /// Besides ending the follow, moves the object back to its parent's origin.
    /// </summary>
    public void StopFollow()
    {
        follow = false;
        transform.localPosition = Vector3.zero;
    }
}
