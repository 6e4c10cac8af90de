using System;
using System.Collections.Generic;
using UnityEngine;

[PrefabAttribute]
[ExecuteInEditMode]
public class AudioLogic : IZSingleton<AudioLogic>
{
    /// <summary>
    /// Library with all sounds and playlists
    /// </summary>
    public ClipsLibrary clipsLibrary;

    /// <summary>
    /// List of available AudioObj objects for this library
    /// </summary>
    private List<AudioObj> free = null;

    /// <summary>
    /// List of all playing AudioObj for this library
    /// </summary>
    private List<AudioObj> used = null;

    /// <summary>
    /// Max audioSources in the pool.
    /// It's not a limit, can be increased dynamically
    /// </summary>
    public int maxAudioSources = 1;

    /// <summary>
    /// Counter to track audio sources created
    /// </summary>
    private int counterSource = 0;

    /// <summary>
    /// Counter for playID (the int returned by play methods)
    /// </summary>
    private int _playID;
    /// <summary>
    /// Utility to get a whole new playID
    /// </summary>
    private int newPlayID
    {
        get
        {
            //0 is used for checking wrongly ids so we start by 1
            _playID++;
            // Skipping int.MaxValue keeps the counter from overflowing; after int.MaxValue - 1 the
            // next id is int.MinValue + 1, so ids run through the negative range and never land on
            // 0 on the way back up.
            if (_playID == int.MaxValue)
            {
                // Restarting at int.MinValue + 1 keeps the counter in range; ids only reach 0
                // again after about four billion plays, so 0 stays free as the "nothing played"
                // result for a very long time.
                _playID = int.MinValue + 1;
            }
            return _playID;
        }
    }

    public bool swapLibrary { get; private set; }

    /// <summary>
    /// Delegate for the OnPlayEnd event
    /// </summary>
    public delegate void OnPlayEnd(int playID, string whatsEnd);
    /// <summary>
    /// Event called when an audio stops to play or a playlist is complelty played
    /// </summary>
    public static event OnPlayEnd onPlayEnd;

    /// <summary>
    /// Volume of FX, Music, Voice together
    /// </summary>
    public float Volume
    {
        get { return _globalVolume; }
        set
        {
            // Every volume setter clamps to 0..1 and then pushes the new value to every source
            // that is playing. Setting a field through serialization skips that push.
            _globalVolume = Mathf.Clamp01(value);
            _refreshVolumes();
        }
    }
    [SerializeField]
    private float _globalVolume = 1.0f;

    /// <summary>
    /// Volume of all FX sound togetjher 
    /// </summary>
    public float SoundVolume
    {
        get { return _soundVolume; }
        set
        {
            _soundVolume = Mathf.Clamp01(value);
            _refreshVolumes();
        }
    }
    [SerializeField]
    private float _soundVolume = 1.0f;

    /// <summary>
    /// Volume of all music tracks
    /// </summary>
    public float MusicVolume
    {
        get { return _musicVolume; }
        set
        {
            _musicVolume = Mathf.Clamp01(value);
            _refreshVolumes();
        }
    }
    [SerializeField]
    private float _musicVolume = 1.0f;

    public float VoiceVolume
    {
        get { return _voiceVolume; }
        set
        {
            _voiceVolume = Mathf.Clamp01(value);
            _refreshVolumes();
        }
    }
    [SerializeField]
    private float _voiceVolume = 1.0f;
    
    /// <summary>
    /// When the AudioManager load for the first time this container will be filled with the AudioSource objects
    /// </summary>
    private Dictionary<int, AudioObj> playDictionary = null;

    /// <summary>
    /// Internal use only. For safety to avoid two different channel can be paused
    /// </summary>
    private bool[] pausedChannels = new bool[4];

    /// <summary>
    /// Indicate if the pool was already initialized
    /// </summary>
    private bool isPoolInitialized = false;

    public bool audioLogicDebug = false;

    /// <summary>
    /// Initialize the AudioLogic Manager based on a ClipsLibrary
    /// </summary>
    public override void Init() {
        // Outside play mode (the class also runs in edit mode) nothing is built, so no pool or
        // dictionary exists there.
        if (!Application.isPlaying) {
            return;
        }
        if (!Application.isEditor) {
            // Debug logging and id-named objects are forced off in player builds.
            audioLogicDebug = false;
        }
        if (clipsLibrary != null) {
            clipsLibrary.Initialize();
        }

        //Every playID will be save in ma playDictionary to keep control over all the reproductions
        if (playDictionary == null)
        {
            playDictionary = new Dictionary<int, AudioObj>();
        }

        // The pool is built only once per instance. Re-initializing with a new library reuses the
        // objects that already exist.
        InitPool();

        if (audioLogicDebug)
        {
            Debug.Log("AudioLogic Initialized");
        }
    }

    /// <summary>
    /// Normalize a clip volume using Global Volume, Sound Volume, Music Volume and the volume choosed the the Artist
    /// </summary>
    /// <param name="val">Volume the artist choose for this clip</param>
    /// <param name="channel">Channel of the clip</param>
    /// <returns></returns>
    public float NormalizeVolume(float val, Channel channel)
    {
        // The resulting volume is the clip's own volume times the global volume times the channel
        // volume. For example, 0.8 × 0.5 × 0.5 gives 0.2 on Music. Channel.None skips the channel
        // factor, and any unlisted value returns full volume 1.
        switch (channel)
        {
            case Channel.Fx:
                return val * _globalVolume * _soundVolume;
            case Channel.Music:
                return val * _globalVolume * _musicVolume;
            case Channel.Voice:
                return val * _globalVolume * _voiceVolume;
            case Channel.None:
                return val * _globalVolume;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Load a new library from resources (Runtime) and initialize AudioLogic based in his values.
    /// </summary>
    /// <param name="clipsLibraryPath"></param>
    /// <returns></returns>
    private bool _LoadClipsLibraryFromResources(string clipsLibraryPath)
    {
        // The previous library is unloaded before the field is cleared for the new one.
        if (clipsLibrary != null)
        {
            Resources.UnloadAsset(clipsLibrary);
            clipsLibrary = null;
        }

        clipsLibrary = (ClipsLibrary)Resources.Load(clipsLibraryPath);

        Init();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        // This returns false when the Resources path held no ClipsLibrary. Init has still run in
        // that case, leaving clipsLibrary null, and later plays return 0.
        return (clipsLibrary != null);
    }

    /// <summary>
    /// Load a new library from resources (Runtime) and initialize AudioLogic based in his values.
    /// </summary>
    /// <param name="clipsLibraryPath"></param>
    /// <returns></returns>
    public static bool LoadClipsLibraryFromResources(string clipsLibraryPath)
    {
        return Instance._LoadClipsLibraryFromResources(clipsLibraryPath);
    }

    #region Public API
    /// <summary>
    /// Set in real time the volume of an audio playing. If not exists in the LoopDictionary nothing happens
    /// </summary>
    /// <param name="playID">Integer id of a currently playing audio</param>
    /// <param name="targetVolume">The desired volume for the currently playing audio</param>
    /// <returns></returns>
    public static bool SetPlayingVolume(int playID, float targetVolume)
    {
        return Instance._SetPlayingVolume(playID, targetVolume);
    }

    /// <summary>
    /// Sets an audioSet to an audio currently playing
    /// </summary>
    /// <param name="playID"></param>
    /// <param name="audioSet"></param>
    /// <returns></returns>
    public static bool SetAudioSource(int playID, AudioSet audioSet)
    {
        return Instance._SetAudioSource(playID, audioSet);
    }

    /// <summary>
    /// Checks whether the playID passed is an active audio or not
    /// </summary>
    /// <param name="playID">Id to check whether it is playing or not</param>
    /// <returns></returns>
    public static bool IsPlaying(int playID)
    {
        // Membership in playDictionary is the test, so a paused or delayed playback still counts
        // as playing.
        return Instance.playDictionary.ContainsKey(playID);
    }

    /// <summary>
    /// Gets the playID of the first audio currently playing with that clip or playlist name
    /// </summary>
    /// <param name="name">Clip or playlist name to check</param>
    /// <returns>The playID, or 0 if nothing with that name is playing</returns>
    public static int IsPlaying(string name)
    {
        // Only the first match in used counts. When several instances of one name are playing,
        // every name-based Stop, Pause, UnPause and Fade acts on just that one. It returns 0 when
        // nothing matches, which is also the value that fails Play calls return.
        int index = Instance.used.FindIndex(p => (p.clip.clipName.Equals(name) && p.playlist == null) || (p.playlist != null && p.playlist.playlistName.Equals(name)));
        if (index != -1)
        {
            return Instance.used[index].id;
        }
        return 0;
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int Play(string clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int Play(string clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, emitter, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="position">World position 3D for this clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int Play(string clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, position, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
    public static int Play(ClipAudio clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? after = null)
    {
        return Instance._PlayClip(clip, AudioLogic.Instance.transform.position, fadeInTime, loop, audioSetOverride, after);
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int Play(ClipAudio clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? after = null)
    {
        return Instance._PlayClip(clip, emitter, fadeInTime, loop, audioSetOverride, after);
    }

    /// <summary>
    /// A simple way to play by the name defined in the impoerted csv file
    /// </summary>
    /// <param name="clip">Clip to play</param>
    /// <param name="position">World position 3D for this clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int Play(ClipAudio clip, Vector3 position, float fadeInTime = 0f, bool loop = false, AudioSet audioSetOverride = null, float? after = null)
    {
        return Instance._PlayClip(clip, position, fadeInTime, loop, audioSetOverride, after);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, string clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        // A cap of 0 or less always refuses to play. Refusal returns 0, the same value a failed
        // play returns.
        if (Instance.HowManyArePlaying(clip) >= maxCap) return 0;

        return Instance._Play(clip, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, string clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        if (Instance.HowManyArePlaying(clip) >= maxCap) return 0;

        return Instance._Play(clip, emitter, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="position">World position 3D for this clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, string clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        if (Instance.HowManyArePlaying(clip) >= maxCap) return 0;

        return Instance._Play(clip, position, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, ClipAudio clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        if (Instance.HowManyArePlaying(clip.clipName) >= maxCap) return 0;

        return Instance._PlayClip(clip, AudioLogic.Instance.transform.position, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, ClipAudio clip, Transform emitter, float fadeInTime, bool loop = false, AudioSet audioSetOverride = null)
    {
        if (Instance.HowManyArePlaying(clip.clipName) >= maxCap) return 0;

        return Instance._PlayClip(clip, emitter, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// Play a clip (or a playlist) only if there are less instances that maxCap audio currently playing for that clip.
    /// </summary>
    /// <param name="maxCap">Max number of allowed instance of that audio currently playing. For prevent a sume artifact when a max number of chashes are created, etc</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="position">World position 3D for this clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
	public static int PlayCapped(int maxCap, ClipAudio clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        if (Instance.HowManyArePlaying(clip.clipName) >= maxCap) return 0;

        return Instance._PlayClip(clip, position, fadeInTime, loop, audioSetOverride);
    }

    /// <summary>
    /// PLays a clip after a delay
    /// </summary>
    /// <param name="delay">Delay to play</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
    public static int PlayDelayed(float delay, string clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, fadeInTime, loop, audioSetOverride, delay);
    }

    /// <summary>
    /// PLays a clip after a delay
    /// </summary>
    /// <param name="delay">Delay to play</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
    public static int PlayDelayed(float delay, string clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, emitter, fadeInTime, loop, audioSetOverride, delay);
    }

    /// <summary>
    /// PLays a clip after a delay
    /// </summary>
    /// <param name="delay">Delay to play</param>
    /// <param name="clip">Clip to play</param>
    /// <param name="position">World position 3D for this clip</param>
    /// <param name="fadeInTime">Clips uses this fade in time first. Playlists uses this and each clip can overrides that</param>
    /// <param name="loop">Should the clip/playlist never stops?</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns>Index for stop this clip, call IsPlaying(clip) for check if this clip is playing</returns>
    public static int PlayDelayed(float delay, string clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null)
    {
        return Instance._Play(clip, position, fadeInTime, loop, audioSetOverride, delay);
    }

    /// <summary>
    /// Stops all audio currently playing
    /// </summary>
    /// <param name="exceptMusic">Dont stop music if true.</param>
    public static void StopAllAudio(bool exceptMusic)
    {
        Instance._StopAllAudio(exceptMusic);
    }

    /// <summary>
    /// Stop an exming audio by the name it's used in the clipsLibrary
    /// </summary>
    /// <param name="whatToStop">Clip or playlist name to stop</param>
    public static void Stop(string whatToStop)
    {
        Instance._Stop(whatToStop);
    }

    /// <summary>
    /// Stop an exming audio by the name it's used in the clipsLibrary
    /// </summary>
    /// <param name="whatToStop">Clip or playlist name to stop</param>
    /// <param name="fadeOutTime">Fade time for this clip/playlist</param>
    public static void Stop(string whatToStop, float fadeOutTime)
    {
        Instance._Stop(whatToStop, fadeOutTime);
    }

    /// <summary>
    /// Stop any clip by the given playID
    /// </summary>
    /// <param name="id">Play id received when it was initialy played</param>
    public static void Stop(int id)
    {
        Instance._Stop(id);
    }

    /// <summary>
    /// Stop any clip by the given playID
    /// </summary>
    /// <param name="id">Play id received when it was initialy played</param>
    /// <param name="fadeOutTime">Fade time for this clip/playlist</param>
    public static void Stop(int id, float fadeOutTime)
    {
        Instance._Stop(id, fadeOutTime);
    }

    /// <summary>
    /// Stop any clip currently playing in the channel passed
    /// </summary>
    /// <param name="channel">Channel to stop all audios</param>
    public static void StopChannel(Channel channel)
    {
        Instance._StopChannel(channel);
    }

    /// <summary>
    /// Stop any clip currently playing in the channel passed
    /// </summary>
    /// <param name="channel">Channel to stop all audios</param>
    /// <param name="fadeOutTime">Outro time to stop the audios</param>
    public static void StopChannel(Channel channel, float fadeOutTime)
    {
        Instance._StopChannel(channel, fadeOutTime);
    }

    /// <summary>
    /// Pause all audio playing.
    /// </summary>
    /// <param name="exceptMusic">Dont pause music if true.</param>
    public static void PauseAllAudio(bool exceptMusic)
    {
        Instance._PauseAllAudio(exceptMusic);
    }

    /// <summary>
    /// Pauses an exming audio by the name it's used in the clipsLibrary
    /// </summary>
    /// <param name="whatToPause">Clip or playlist name to pause</param>
    public static void Pause(string whatToPause)
    {
        Instance._Pause(whatToPause);
    }

    /// <summary>
    /// Pauses an exming audio playing in a channel
    /// </summary>
    /// <param name="channel">Channel to pause</param>
    public static void PauseChannel(Channel channel)
    {
        Instance._PauseChannel(channel);
    }


    /// <summary>
    /// UnPause all audio
    /// </summary>
    public static void UnPauseAllAudio()
    {
        Instance._UnPauseAllAudio();
    }

    /// <summary>
    /// UnPauses a current pausing audio by the name it's used in the clipsLibrary
    /// </summary>
    /// <param name="whatToUnPause">Clip or playlist name to unpause</param>
    public static void UnPause(string whatToUnPause)
    {
        Instance._UnPause(whatToUnPause);
    }

    /// <summary>
    /// UnPauses an exming audio playing in a channel
    /// </summary>
    /// <param name="channel">Channel to unpause</param>
    public static void UnPauseChannel(Channel channel)
    {
        Instance._UnPauseChannel(channel);
    }

    /// <summary>
    /// Creates a new playlist based in existings audios by their clip name. 
    /// </summary>
    /// <param name="playlistName">Name for the playlist</param>
    /// <param name="clipNamePrefix">All clips with the name starts with this prefix will be added</param>
    /// <returns></returns>
    public static AudioPlaylist CreatePlaylist(string playlistName, string clipNamePrefix)
    {
        return Instance._CreatePlaylist(playlistName, clipNamePrefix);
    }

    /// <summary>
    /// Creates a new playlist based (sequentical in tracks order) in existings audios by their clip name
    /// </summary>
    /// <param name="playlistName">Name for the playlist</param>
    /// <param name="playlistString">List of tracks to be played in that playlist</param>
    /// <returns></returns>
    public static AudioPlaylist CreatePlaylist(string playlistName, List<string> playlistString)
    {
        return Instance._CreatePlaylist(playlistName, playlistString);
    }

    /// <summary>
    /// Gets the AudioPlaylist by the clip name/csv name.
    /// </summary>
    /// <param name="playlistName">ClipName or csv name</param>
    /// <returns></returns>
    public static AudioPlaylist GetPlaylist(string playlistName)
    {
        return Instance._GetPlaylist(playlistName);
    }

    /// <summary>
    /// Gets the ClipAudio by the clip name/csv name.
    /// </summary>
    /// <param name="clipName">ClipName or csv name</param>
    /// <returns></returns>
    public static ClipAudio GetClip(string clipName)
    {
        return Instance._GetClip(clipName);
    }

    /// <summary>
    /// Crossfades from origin to destination clip for all volumens of that channel
    /// </summary>
    /// <param name="originIDToStop">Origin clip id to stop. Library not used here</param>
    /// <param name="destinationClipToPlay">Destination clip to play playID</param>
    /// <param name="tFade">Time for fadein the clip and fade out the origin.</param>
    /// <param name="loop">Repeat for ever.</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns></returns>
    public static int CrossFade(int originIDToStop, string destinationClipToPlay, float tFade, bool loop, AudioSet audioSetOverride = null)
    {
        // The origin fade-out and the destination fade-in share one duration and start in the same
        // frame. An unknown origin id is ignored and the destination still plays.
        Instance._Stop(originIDToStop, tFade);

        return Instance._Play(destinationClipToPlay, tFade, loop, audioSetOverride);
    }

    /// <summary>
    /// Crossfades from origin to destination clip for all volumens of that channel
    /// </summary>
    /// <param name="originClipToStop">Origin clip to stop.</param>
    /// <param name="destinationClipToPlay">Destination clip to play playID</param>
    /// <param name="tFade">Time for fadein the clip and fade out the origin.</param>
    /// <param name="loop">Repeat for ever.</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns></returns>
    public static int CrossFade(string originClipToStop, string destinationClipToPlay, float tFade, bool loop, AudioSet audioSetOverride = null)
    {
        Instance._Stop(originClipToStop, tFade);

        return Instance._Play(destinationClipToPlay, tFade, loop, audioSetOverride);
    }

    /// <summary>
    /// Crossfades from origin to destination clip for all volumens of that channel
    /// </summary>
    /// <param name="originClipToStop">Origin clip to stop.</param>
    /// <param name="destinationClipToPlay">Destination clip to play playID</param>
    /// <param name="emitter">Transform to follow the clip</param>
    /// <param name="tFade">Time for fadein the clip and fade out the origin.</param>
    /// <param name="loop">Repeat for ever.</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns></returns>
    public static int CrossFade(string originClipToStop, string destinationClipToPlay, Transform emitter, float tFade, bool loop, AudioSet audioSetOverride = null)
    {
        Instance._Stop(originClipToStop, tFade);

        return Instance._Play(destinationClipToPlay, emitter, tFade, loop, audioSetOverride);
    }

    /// <summary>
    /// Crossfades from origin to destination clip for all volumens of that channel
    /// </summary>
    /// <param name="originClipToStop">Origin clip to stop.</param>
    /// <param name="destinationClipToPlay">Destination clip to play playID</param>
    /// <param name="pos">World position 3D for this clip</param>
    /// <param name="tFade">Time for fadein the clip and fade out the origin.</param>
    /// <param name="loop">Repeat for ever.</param>
    /// <param name="audioSetOverride"> This one will be used instead the default audioSet in the ClipAudio objects. If null, the default will be used </param>
    /// <returns></returns>
    public static int CrossFade(string originClipToStop, string destinationClipToPlay, Vector3 pos, float tFade, bool loop, AudioSet audioSetOverride = null)
    {
        Instance._Stop(originClipToStop, tFade);

        return Instance._Play(destinationClipToPlay, pos, tFade, loop, audioSetOverride);
    }

    /// <summary>
    /// Fades current audio currently playing in that playID
    /// </summary>
    /// <param name="playID">Play it to fade the volume</param>
    /// <param name="targetVolume">Target volume. This will be sum agregated if there is an audio currently playing in that time (eg. to decress volume from 0.5 to 0.2). OJO! Not the total volume and not in relation to the origin</param>
    /// <param name="fadeTime">Time to fade the volume to the target</param>
    /// <returns></returns>
    public static bool FadeVolume(int playID, float targetVolume, float fadeTime)
    {
        return Instance._FadeVolume(playID, targetVolume, fadeTime);
    }

    /// <summary>
    /// Fades each track volume in a playlist (but not the track! TO fade a track in a playlist please use playID fade call)
    /// </summary>
    /// <param name="clipName">Playlist name to fade the volume</param>
    /// <param name="targetVolume">Target volume. This will be sum agregated if there is an audio currently playing in that time (eg. to decress volume from 0.5 to 0.2). OJO! Not the total volume and not in relation to the origin</param>
    /// <param name="fadeTime">Time to fade the volume to the target</param>
    /// <returns></returns>
    public static bool FadeVolume(string clipName, float targetVolume, float fadeTime)
    {
        return Instance._FadeVolume(clipName, targetVolume, fadeTime);
    }

    /// <summary>
    /// Fades all volumes for audios currently playing in that channel
    /// </summary>
    /// <param name="channel">Channel to fade the audios</param>
    /// <param name="targetVolume">Target volume. This will be sum agregated if there is an audio currently playing in that time (eg. to decress volume from 0.5 to 0.2). OJO! Not the total volume and not in relation to the origin</param>
    /// <param name="fadeTime">Time to fade the volume to the target</param>
    /// <returns></returns>
    public static bool FadeVolume(Channel channel, float targetVolume, float fadeTime)
    {
        return Instance._FadeVolume(channel, targetVolume, fadeTime);
    }
    #endregion

    #region OBJECT POOL
    /// <summary>
    /// Creates and adds a AudioObj using a new gameObject
    /// </summary>
    /// <returns></returns>
    private AudioObj CreateAudioObj()
    {
        GameObject emptyGO = new GameObject("AudioObj" + counterSource);
        return CreateAudioObj(emptyGO);
    }

    /// <summary>
    /// Creates and adds a AudioObj using a existing gameObject
    /// </summary>
    /// <returns></returns>
    private AudioObj CreateAudioObj(GameObject go)
    {
        if (go == null)
            return null;
		// This adds a fresh AudioSource to the given GameObject, even if it already has one.
		return CreateAudioObj(go.AddComponent<AudioSource>());
    }

    /// <summary>
    /// Creates and adds a AudioObj using a existing Audio Source
    /// </summary>
    /// <returns></returns>
    private AudioObj CreateAudioObj(AudioSource src)
    {
        if (src == null)
            return null;
        AudioObj audioObj = src.gameObject.AddComponent<AudioObj>();

        // The counter gives only unique GameObject names. It is never lowered when objects are
        // removed.
        counterSource++;
        src.playOnAwake = false;

        //assign AudioLogic gation as a parent
        audioObj.transform.parent = transform;
        // Objects start at the world origin as children of the manager. Each play then either
        // follows an emitter or sets its own position.
        audioObj.transform.position = Vector3.zero;

        // A new object's default volume is the global Volume at the time it is created, and it
        // starts on the Fx channel until a play sets it.
        audioObj.defaultVolume = Volume;
        audioObj.channel = Channel.Fx;

        return audioObj;
    }

    /// <summary>
    /// To init the pool in this library if the pool was not initialized in this initialize of the AudioLogic
    /// </summary>
    private void InitPool()
    {
        if (isPoolInitialized) return;
        isPoolInitialized = true;

        if (free == null)
        {
            free = new List<AudioObj>(maxAudioSources);
        }
        if (used == null)
        {
            used = new List<AudioObj>(maxAudioSources);
        }

        // maxAudioSources sets only how many objects are made up front; GetObject creates more on
        // demand. A value of 0 or less creates none.
        for (int i = 0; i < maxAudioSources ; i++)
        {
            // The objects created here are not added to free or used, and their onPlayEnd is not
            // wired to ReleaseObject here. The pool lists start empty unless objects are added
            // with AddObjectToPool.
            CreateAudioObj();
        }
    }

    public void CleanPoolExcess()
    {
        // TrimExcess only shrinks the capacity of the lists; no AudioObj or GameObject is
        // destroyed.
        free.TrimExcess();
        used.TrimExcess();
    }

    /// <summary>
    /// To add a already existing AudioObj in the pool
    /// </summary>
    /// <param name="audioObj">AudioObj to add</param>
    public void AddObjectToPool(AudioObj audioObj)
    {
        // The duplicate check uses Equals against both lists. An object that is already pooled is
        // only warned about and is not subscribed to the event a second time.
        if (free.Exists(a => a.Equals(audioObj)) || used.Exists(a => a.Equals(audioObj)))
        {
            //Was already added
            Debug.LogWarning("The audioObj is already in the pool, use UnLockObject instead!");
        }
        else
        {
            //Add to poll or to switch to used 
            audioObj.onPlayEnd += ReleaseObject;
            // Any state other than none counts as in use, including paused.
            if (audioObj.State != AudioState.none)
            {
               used.Add(audioObj);
            }
            else
            {
               free.Add(audioObj);
            }
        }
    }
    /// <summary>
    /// To remove a already existing AudioObj from the pool
    /// </summary>
    /// <param name="audioObj"></param>
    public void RemoveObjectFromPool(AudioObj audioObj)
    {
        // The object is removed from the list that matches its current State. If State no longer
        // matches the list it sits in, it stays in that list while losing its event link.
        if (audioObj.State != AudioState.none)
        {
            used.Remove(audioObj);
        }
        else
        {
            free.Remove(audioObj);
        }
        audioObj.onPlayEnd -= ReleaseObject;
    }

    /// <summary>
    /// Get an audio object from the pool.
    /// </summary>
    /// <returns>AudioSource free or newly created AudioSource</returns>
    private AudioObj GetObject()
    {
        AudioObj audioObj;
        //If there is any, then reuse
        if (free.Count > 0)
        {
            // Taking from the front of the list is O(n) because of RemoveAt(0); free is expected
            // to stay small.
            audioObj = free[0];
            used.Add(audioObj);
            free.RemoveAt(0);
        }
        //If not one is available, create a new one
        else
        {
            // A newly made object was never in free, so removing it from free has nothing to
            // remove.
            audioObj = CreateAudioObj();

            //and then mark this AudioSource as "used".
            used.Add(audioObj);
            //and not availabled
            free.Remove(audioObj);
        }
        return audioObj;
    }

    /// <summary>
    /// Return an audioObj to the libraries pool when it's finished
    /// </summary>
    /// <param name="playIdEnd">PlayID of the audio that ended</param>
    /// <param name="whatsEnd">Name of the clip or playlist that ended</param>
    private void ReleaseObject(int playIdEnd, string whatsEnd)
    {
        AudioObj audioObj;
        if (playDictionary.TryGetValue(playIdEnd, out audioObj))
        {
            // A playback is released only through this method: it moves the object from used back
            // to free, drops the id, and only then raises the public onPlayEnd. Listeners
            // therefore already see IsPlaying(id) as false.
            used.Remove(audioObj);
            free.Add(audioObj);
            if (audioLogicDebug)
            {
                audioObj.name += " Stop";
            }
            playDictionary.Remove(playIdEnd);
            // The event is static, so subscribers are shared by every AudioLogic instance and
            // outlive a library swap.
            if (onPlayEnd != null)
            {
                onPlayEnd(playIdEnd, whatsEnd);
            }
        }
        else
        {
            Debug.LogWarning("PlayID : " + playIdEnd + " not found in the PlayDictionary...something went wrong.");
        }
    }
    #endregion

    #region HELPER_METHODS

    /// <summary>
    /// Manually refreshes all global volumes. If someone changes something in the global settings manually, we should manually refreshes all audios
    /// </summary>
    private void _refreshVolumes()
    {
        if (used != null)
        {
            for (int i = 0; i < used.Count; i++)
            {
                // This reads defaultVolume and channel from each AudioObj and writes straight to
                // its AudioSource, replacing any per-play volume or fade in progress with the
                // normalized default.
                used[i].GetComponent<AudioSource>().volume = NormalizeVolume(used[i].defaultVolume, used[i].channel);
            }
        }
    }

    #endregion

    #region INTERNAL METHODS

    private bool _SetPlayingVolume(int playID, float targetVolume)
    {
        if (playDictionary.ContainsKey(playID))
        {
            // This returns false only for an unknown id; the range of targetVolume is left to
            // AudioObj.SetVolume.
            playDictionary[playID].SetVolume(targetVolume);
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool _SetAudioSource(int playID, AudioSet audioSet)
    {
        if (playDictionary.ContainsKey(playID))
        {
            playDictionary[playID].SetAudioSource(audioSet);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// This counts with the same matching rule as IsPlaying(string). For example, with two plays of
    /// "step" and one playlist "step" active, it returns 3.
    /// </summary>
    private int HowManyArePlaying(string name)
    {
        return used.FindAll(p => (p.clip.clipName.Equals(name) && p.playlist == null) || (p.playlist != null && p.playlist.playlistName.Equals(name))).Count;
    }

    private int _Play(string clip, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        try
        {
            AudioPlaylist playlist;

            if (clipsLibrary.playlists.TryGetValue(clip, out playlist))
            {
                // The string overload without a target uses this manager's own position as the
                // play location.
                return _PlayPlaylist(playlist, this.transform.position, fadeInTime, loop, audioSetOverride, delay);
            }
            else if (clipsLibrary.clips.ContainsKey(clip))
            {
                return _PlayClip(clipsLibrary.clips[clip], this.transform.position, fadeInTime, loop, audioSetOverride, delay);
            }
            else
            {
                if (audioLogicDebug)
                {
                    Debug.LogWarning("Cannot play " + clip + ". It doesn't exists in ClipsLibrary or Playlists.");
                }
            }
            // A name missing from both clips and playlists yields 0. Playlists are looked up
            // first, so a playlist and a clip with the same name resolve to the playlist.
            return 0;
        }
        catch (System.Exception e)
        {
            // Exceptions are logged and reported as 0, so callers cannot tell a null clipsLibrary
            // apart from an unknown name.
            Debug.Log(e.ToString());
            return 0;
        }
    }

    private int _Play(string clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        try
        {
            AudioPlaylist playlist;

            if (clipsLibrary.playlists.TryGetValue(clip, out playlist))
            {
                return _PlayPlaylist(playlist, emitter, fadeInTime, loop, audioSetOverride, delay);
            }
            else if (clipsLibrary.clips.ContainsKey(clip))
            {
                return _PlayClip(clipsLibrary.clips[clip], emitter, fadeInTime, loop, audioSetOverride, delay);
            }
            else
            {
                if (audioLogicDebug)
                {
                    Debug.LogWarning("Cannot play " + clip + ". It doesn't exists in ClipsLibrary or Playlists.");
                }
            }
            return 0;

        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return 0;
        }
    }

    private int _Play(string clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        try
        {
            AudioPlaylist playlist;
            if (clipsLibrary.playlists.TryGetValue(clip, out playlist))
            {
                return _PlayPlaylist(playlist, position, fadeInTime, loop, audioSetOverride, delay);
            }
            else if (clipsLibrary.clips.ContainsKey(clip))
            {
                return _PlayClip(clipsLibrary.clips[clip], position, fadeInTime, loop, audioSetOverride, delay);
            }
            else
            {
                if (audioLogicDebug)
                {
                    Debug.LogWarning("Cannot play " + clip + ". It doesn't exists in ClipsLibrary or Playlists.");
                }
            }
            return 0;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            return 0;
        }
    }

    private int _PlayClip(ClipAudio clip, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        AudioObj audioObj = GetObject();
        int playID = newPlayID;

        if (audioLogicDebug)
        {
            audioObj.name = "" + playID;
        }

        audioObj.Play(playID, clip, fadeInTime, loop, audioSetOverride);
        //should be after play to be overwrite
        playDictionary.Add(playID, audioObj);
        
        audioObj.StartFollow(emitter);
        // The delay is applied after playback has started and after the emitter or position is
        // set, so the delayed start keeps the placement chosen here.
        if (delay != null) audioObj.PlayAfter((float)delay);

        // Indexing pausedChannels with the enum value assumes each Channel value casts to 0..3,
        // because the array has exactly four slots. A new Channel member would need a bigger
        // array.
        if (pausedChannels[(int)clip.audioSet.channel])
        {
            audioObj.Pause();
        }

        return playID;
    }

    private int _PlayClip(ClipAudio clip, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        AudioObj audioObj = GetObject();
        int playID = newPlayID;

        if (audioLogicDebug)
        {
            audioObj.name = "" + playID;
        }

        audioObj.Play(playID, clip, fadeInTime, loop, audioSetOverride);
        //should be after play to be overwrite
        playDictionary.Add(playID, audioObj);

        audioObj.transform.position = position;
        if (delay != null) audioObj.PlayAfter((float)delay);

        if (pausedChannels[(int)clip.audioSet.channel])
        {
            audioObj.Pause();
        }
        return playID;
    }
    
    private int _PlayPlaylist(AudioPlaylist playlist, Transform emitter, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        try
        {
            AudioObj audioObj = GetObject();
            var playID = newPlayID;

            // This writes the fade time onto the shared AudioPlaylist instance from the library.
            // Every later play of the same playlist sees the value set by the most recent call.
            playlist.fadeTime = fadeInTime;

            if (audioObj.PlayPlaylist(playID, playlist, loop, audioSetOverride))
            {
                if (audioLogicDebug)
                {
                    audioObj.name = "" + playID;
                }
                playDictionary.Add(playID, audioObj);

                audioObj.StartFollow(emitter);
                if (delay != null) audioObj.PlayAfter((float)delay);

                return playID;
            }
            else
            {
                // A playlist that failed to start is entered in playDictionary only so that
                // ReleaseObject finds it and returns its object from used to free.
                playDictionary.Add(playID, audioObj);
                ReleaseObject(playID, playlist.playlistName);
                return 0;
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return 0;
        }
    }

    private int _PlayPlaylist(AudioPlaylist playlist, Vector3 position, float fadeInTime, bool loop, AudioSet audioSetOverride = null, float? delay = null)
    {
        try
        {
            AudioObj audioObj = GetObject();
            var playID = newPlayID;

            playlist.fadeTime = fadeInTime;

            if (audioObj.PlayPlaylist(playID, playlist, loop, audioSetOverride))
            {
                if (audioLogicDebug)
                {
                    audioObj.name = "" + playID;
                }
                playDictionary.Add(playID, audioObj);

                audioObj.transform.position = position;
                if (delay != null) audioObj.PlayAfter((float)delay);

                return playID;
            }
            else
            {
                playDictionary.Add(playID, audioObj);
                ReleaseObject(playID, playlist.playlistName);
                return 0;
            }

        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return 0;
        }
    }

    private void _StopAllAudio(bool exceptMusic)
    {
        try
        {
            // This loops over used itself, not a copy. If a Stop call releases its object
            // synchronously, used shrinks and the next entry is skipped; the catch only logs.
            for (int i = 0; i < used.Count; i++)
            {
                // With exceptMusic set, every channel except Music stops, including None.
                if (!exceptMusic)
                {
                    if (used[i].playlist != null)
                    {
                        used[i].StopPlaylist();
                    }
                    else
                    {
                        used[i].Stop();
                    }
                }
                else if (used[i].channel != Channel.Music)
                {
                    if (used[i].playlist != null)
                    {
                        used[i].StopPlaylist();
                    }
                    else
                    {
                        used[i].Stop();
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.Log("Error trying to stop all the audio source ");
            }
        }
    }

    private void _PauseAllAudio(bool exceptMusic)
    {
        try
        {
            // With exceptMusic set, the Music flag is left as it was rather than cleared. A Music
            // channel that was paused earlier stays paused.
            if (!exceptMusic)
            {
                _PauseChannel(Channel.Music);
            }
            _PauseChannel(Channel.Fx);
            _PauseChannel(Channel.Voice);
            _PauseChannel(Channel.None);
        }catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.Log("Error trying to pause all the audio source ");
            }
        }
    }

    /// <summary>
    /// This clears every channel flag, Music included, whether or not it was paused.
    /// </summary>
    private void _UnPauseAllAudio()
    {
        try
        {
            _UnPauseChannel(Channel.Music);
            _UnPauseChannel(Channel.Fx);
            _UnPauseChannel(Channel.Voice);
            _UnPauseChannel(Channel.None);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

            if (audioLogicDebug)
            {
                Debug.LogWarning("Error trying to stop all the audio source ");
            }
        }
    }

    private void _Stop(string whatToStop)
    {
        int id = IsPlaying(whatToStop);
        if (id != 0)
        {
            //I should garantee if it's a playlist or a clip
            if (playDictionary[id].playlist != null)
            {
                playDictionary[id].StopPlaylist();
            }
            else
            {
                playDictionary[id].Stop();
            }
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop or " + whatToStop + " not exists in CLipsLibrary or Playlists");
        }
    }

    private void _Stop(string whatToStop, float fadeOutTime)
    {
        int id = IsPlaying(whatToStop);
        if (id != 0)
        {
            //I should garantee if it's a playlist or a clip
            if (playDictionary[id].playlist != null)
            {
                playDictionary[id].StopPlaylist(fadeOutTime);
            }
            else
            {
                playDictionary[id].Stop(fadeOutTime);
            }
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop or " + whatToStop + " not exists in CLipsLibrary or Playlists");
        }
    }

    private void _Stop(int id)
    {
        try
        {
            if (IsPlaying(id))
            {
                AudioObj obj;
                // IsPlaying(id) has already checked the key, so TryGetValue here always finds obj.
                playDictionary.TryGetValue(id, out obj);
                if (obj.playlist != null)
                {
                    obj.StopPlaylist();
                }
                else
                {
                    obj.Stop();
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.LogWarning("Error trying to stop the playID " + id);
            }
        }
    }

    private void _Stop(int id, float fadeOutTime)
    {
        try
        {
            if (IsPlaying(id))
            {
                AudioObj obj;
                playDictionary.TryGetValue(id, out obj);
                if (obj.playlist != null)
                {
                    obj.StopPlaylist(fadeOutTime);
                }
                else
                {
                    obj.Stop(fadeOutTime);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.LogWarning("Error trying to stop the playID " + id);
            }
        }
    }

    private void _StopChannel(Channel channel)
    {
        // FindAll copies the matches first. Stopping can raise onPlayEnd and move objects out of
        // used while the loop runs, so iterating used directly would skip or repeat entries.
        List<AudioObj> stopThem = used.FindAll(s => s.channel == channel);
        for (int i = 0; i < stopThem.Count; i++)
        {
            //I should garantee if it's a playlist or a clip
            if (stopThem[i].playlist != null)
            {
                stopThem[i].StopPlaylist();
            }
            else
            {
                stopThem[i].Stop();
            }
        }
    }

    private void _StopChannel(Channel channel, float fadeOut)
    {
        List<AudioObj> stopThem = used.FindAll(s => s.channel == channel);
        for (int i = 0; i < stopThem.Count; i++)
        {
            //I should garantee if it's a playlist or a clip
            if (stopThem[i].playlist != null)
            {
                stopThem[i].StopPlaylist(fadeOut);
            }
            else
            {
                stopThem[i].Stop(fadeOut);
            }
        }
    }

    private void _Pause(string whatToPause)
    {
        int id = IsPlaying(whatToPause);
        if (id != 0)
        {
            playDictionary[id].Pause();
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop or " + whatToPause + " not exists in CLipsLibrary or Playlists");
        }
    }

    private void _PauseChannel(Channel channel)
    {
        try
        {
            // The channel flag is set before the loop, so a play that starts later on a paused
            // channel is paused at once in _PlayClip.
            pausedChannels[(int)channel] = true;
            List<AudioObj> pauseThem = used.FindAll(s => s.channel == channel);
            for (int i = 0; i < pauseThem.Count; i++)
            {
                pauseThem[i].Pause();
            }
        }catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.LogWarning("No audio to pause in channel: " + channel.ToString());
            }
        }
    }

    private void _UnPause(string whatToUnPause)
    {
        int id = IsPlaying(whatToUnPause);
        if (id != 0)
        {
            // Unpausing by name does not clear the channel flag, so later plays on a paused
            // channel still start paused.
            playDictionary[id].UnPause();
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop or " + whatToUnPause + " not exists in CLipsLibrary or Playlists");
        }
    }

    private void _UnPauseChannel(Channel channel)
    {
        try
        {
            pausedChannels[(int)channel] = false;
            List<AudioObj> unpauseThem = used.FindAll(s => s.channel == channel);
            for (int i = 0; i < unpauseThem.Count; i++)
            {
                unpauseThem[i].UnPause();
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.LogWarning("No audio to unpause in channel: " + channel.ToString());
            }
        }
    }

    private bool _FadeVolume(int playID, float targetVolume, float fadeTime)
    {
        if (playDictionary.ContainsKey(playID))
        {
            playDictionary[playID].Fade(targetVolume, fadeTime);
            return true;
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop with id " + playID);
        }

        return false;
    }

    private bool _FadeVolume(string clipName, float targetVolume, float fadeTime)
    {
        int id = IsPlaying(clipName);
        if (id != 0)
        {
            playDictionary[id].Fade(targetVolume, fadeTime);
            return true;
        }
        else if (audioLogicDebug)
        {
            Debug.LogWarning("No audio to stop or " + clipName + " not exists in ClipsLibrary or Playlists");
        }

        return false;
    }

    private bool _FadeVolume(Channel channel, float targetVolume, float fadeTime)
    {
        try
        {
            // The fade is applied per object; what targetVolume means relative to the current
            // volume is decided by AudioObj.Fade.
            List<AudioObj> fade = used.FindAll(s => s.channel == channel);
            for (int i = 0; i < fade.Count; i++)
            {
                fade[i].Fade(targetVolume, fadeTime);
            }
            // This returns true even when no object is playing on the channel.
            return true;
        }catch(System.Exception e)
        {
            Debug.Log(e.ToString());
            if (audioLogicDebug)
            {
                Debug.LogWarning("No audio to unpause in channel: " + channel.ToString());
            }
            return false;
        }
    }

    private AudioPlaylist _CreatePlaylist(string name, string clipNamePrefix)
    {
        try
        {
            //The name cannot be in the clips dictionaty
            if (!clipsLibrary.clips.ContainsKey(name))
            {
                //lets select all the clips with the same prefix
                List<ClipAudio> clips = new List<ClipAudio>();
                foreach (KeyValuePair<string, ClipAudio> item in clipsLibrary.clips)
                {
                    // StartsWith uses culture-sensitive comparison. Clips are gathered in the
                    // order the dictionary enumerates them, which is not a guaranteed order.
                    if (item.Key.StartsWith(clipNamePrefix)) clips.Add(item.Value);
                }

                //then lets create a playlist with those clips but only for at leas 1 clip
                if (clips.Count > 0)
                {
                    // A prefix that matches no clip gives no playlist. The warning below then
                    // blames a name clash, even though the real cause is the empty match.
                    AudioPlaylist playlist = new AudioPlaylist(name, clips);
                    
                    // An existing playlist of the same name is replaced; a playlist that is
                    // already playing keeps its old instance.
                    if (clipsLibrary.playlists.ContainsKey(name))
                    {
                        if (audioLogicDebug) Debug.LogWarning("Playlist with name " + name + " already exists. Overwriting!");
                        clipsLibrary.playlists[name] = playlist;
                    }
                    else
                    {
                        clipsLibrary.playlists.Add(name, playlist);
                    }

                    return playlist;
                }
            }

            if (audioLogicDebug)
                Debug.LogWarning(name + " playlist creation went wrong. The name is already taken by a ClipAudio in the ClipsLibrary");

            return null;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    private AudioPlaylist _CreatePlaylist(string name, List<string> playlistString)
    {
        try
        {
            //The name cannot be in the clips dictionaty
            if ((!clipsLibrary.clips.ContainsKey(name)) && (playlistString.Count > 0))
            {
                List<ClipAudio> clips = new List<ClipAudio>(playlistString.Count);
                //lets search the tracks to add them to the playlist
                for (int i = 0; i < playlistString.Count; i++)
                {
                    // Unknown track names are dropped one by one. If none match, an empty playlist
                    // is still created and stored.
                    if (clipsLibrary.clips.ContainsKey(playlistString[i]))
                    {
                        clips.Add(clipsLibrary.clips[playlistString[i]]);
                    }
                    else if (audioLogicDebug)
                    {
                        UnityEngine.Debug.LogWarning(playlistString[i] + " doesn't exists in the clips library, removed from playlist " + name);
                    }
                }

                //lets create a playlist with those clips
                AudioPlaylist playlist = new AudioPlaylist(name, clips);

                if (clipsLibrary.playlists.ContainsKey(name))
                {
                    if (audioLogicDebug) Debug.LogWarning("Playlist with name " + name + " already exists. Overwriting!");
                    clipsLibrary.playlists[name] = playlist;
                }
                else
                {
                    clipsLibrary.playlists.Add(name, playlist);
                }

                return playlist;
            }

            if (audioLogicDebug)
                Debug.LogWarning(name + " playlist creation went wrong. The name is already taken by a ClipAudio in the ClipsLibrary or the list of track is empty");

            return null;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    private ClipAudio _GetClip(string clipName)
    {
        try
        {
            if (clipsLibrary.clips.ContainsKey(clipName))
            {
                return clipsLibrary.clips[clipName];
            }
            else
            {
                return null;
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    private AudioPlaylist _GetPlaylist(string playlistName)
    {
        try
        {
            if (clipsLibrary.playlists.ContainsKey(playlistName))
            {
                return clipsLibrary.playlists[playlistName];
            }
            else { return null; }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    #endregion
}
