/*
 * Drives the audio manager through the Engine frame loop. The constructor registers an AudioLogic
 * prefab whose clips library holds blank mono clips of known lengths. Each test then plays,
 * pauses, stops, fades or queues clips and checks the pooled AudioObj players and their
 * AudioSource state frame by frame. Run times are picked to fall on either side of clip lengths:
 * for example, the 2 s clips "a" and "b" are over after Engine.Run(2.1f), while the 10 s clips
 * still play. Finished plays are collected through the static onPlayEnd event, and Dispose
 * unsubscribes before the base clean-up runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The audio manager: AudioLogic plays from the host's ClipsLibrary on pooled AudioObj players (channels, fades,
// caps, delays, playlists), and AudioEventTrigger plays named clips on scene events.
public class AudioTests : EngineTest, IDisposable
{
    /// <summary>
    /// Every finished play reported by AudioLogic.onPlayEnd, written as the id followed by the clip
    /// or playlist name, such as "3a"; tests compare it sorted or as a whole list.
    /// </summary>
    readonly List<string> ended = new List<string>();
    /// <summary>
    /// Kept so that Dispose removes exactly the delegate the constructor added; the event is
    /// static, so a handler left on it would go on recording plays from later tests.
    /// </summary>
    readonly AudioLogic.OnPlayEnd onEnd;

    // The host's AudioLogic prefab, under the Resources name its [Prefab] gives, holding the clips library.
    public AudioTests()
    {
        ClipsLibrary library = Engine.Asset(ScriptableObject.CreateInstance<ClipsLibrary>());
        // Lengths are "a" and "b" 2 s, step1 to step3 1 s each, and all others 10 s. "music" is on
        // the Music channel at volume 0.8, "voice" is on Voice, and the rest use the Fx default at
        // volume 1.
        library.clipsList = new List<ClipAudio> { Clip("a", 2f), Clip("b", 2f), Clip("step1", 1f), Clip("step2", 1f),
            Clip("step3", 1f), Clip("long", 10f), Clip("hit", 10f), Clip("in", 10f), Clip("out", 10f),
            Clip("music", 10f, Channel.Music, 0.8f), Clip("voice", 10f, Channel.Voice) };
        library.playlistList = new List<AudioPlaylist>();
        Engine.Build(() =>
        {
            AudioLogic prefab = new GameObject("AudioLogic").AddComponent<AudioLogic>();
            prefab.clipsLibrary = library;
            Engine.Register("AudioLogic", prefab.gameObject);
        });
        // Assigns onEnd and subscribes in one expression, so the field holds the very delegate
        // that Dispose takes off again.
        AudioLogic.onPlayEnd += onEnd = (id, what) => ended.Add(id + what);
    }

    /// <summary>
    /// The class names IDisposable again in its own base list, so the interface maps to this public
    /// Dispose rather than the hidden base one; it unsubscribes first and then calls the base
    /// version.
    /// </summary>
    public new void Dispose()
    {
        AudioLogic.onPlayEnd -= onEnd;
        base.Dispose();
    }

    /// <summary>
    /// Builds a blank clip of seconds * 1000 samples at 1000 Hz on one channel, so its length in
    /// seconds is the given value: "long" gets 10000 samples and lasts 10 s.
    /// </summary>
    static ClipAudio Clip(string name, float seconds, Channel channel = Channel.Fx, float volume = 1f)
    {
        ClipAudio clip = Engine.Asset(ScriptableObject.CreateInstance<ClipAudio>());
        clip.clipName = name;
        clip.audioClip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        clip.audioSet.channel = channel;
        clip.audioSet.volume = volume;
        return clip;
    }

    /// <summary>
    /// Players in State none are idle pool entries and are skipped, so this returns null when no
    /// player holds the id; Source then throws on null rather than returning a silent source.
    /// </summary>
    static AudioObj Player(int id) => Object.FindObjectsOfType<AudioObj>().FirstOrDefault(o => o.id == id && o.State != AudioState.none);
    static AudioSource Source(int id) => Player(id).GetComponent<AudioSource>();
    /// <summary>
    /// Counts only players in the playing state, so paused and idle players holding that clip are
    /// left out.
    /// </summary>
    static int Playing(string clip) => Object.FindObjectsOfType<AudioObj>().Count(o => o.State == AudioState.playing && o.clip.clipName == clip);

    [Fact]
    public void PlaysByClipOrNameAtItsPlaceUntilTheClipEndsAndThePlayerIsFreed()
    {
        Transform emitter = new GameObject("Emitter").transform;
        int a = AudioLogic.Play("a", emitter, 0f, false);
        int b = AudioLogic.Play(AudioLogic.GetClip("b"), new Vector3(1f, 2f, 3f));
        // No transform or position is given, so the player is expected at the AudioLogic
        // instance's own position.
        int none = AudioLogic.Play("long", 0f, false);
        // A looped 1 s clip, which must still be playing after the 2.1 s run that ends "a" and
        // "b".
        int loop = AudioLogic.Play(AudioLogic.GetClip("step1"), 0f, true);
        Assert.Equal(0, AudioLogic.Play("nothing", 0f, false));
        // The emitter moves after the play has started; one frame later the player stands at the
        // new place, so it follows the transform rather than copying its position once.
        emitter.position = new Vector3(5f, 0f, 0f);
        Engine.Frame();
        Assert.Equal(emitter.position, Player(a).transform.position);
        Assert.Equal(new Vector3(1f, 2f, 3f), Player(b).transform.position);
        Assert.Equal(AudioLogic.Instance.transform.position, Player(none).transform.position);
        Assert.True(AudioLogic.IsPlaying(a));
        // IsPlaying by id gives a bool; IsPlaying by name gives the id of a matching play, or 0
        // when none plays.
        Assert.Equal(b, AudioLogic.IsPlaying("b"));

        // The pool size after the first four plays; the capped plays below must reuse the players
        // freed by "a" and "b", so this count does not grow.
        int players = Object.FindObjectsOfType<AudioObj>().Length;
        // 2.1 s passes the 2 s length of "a" and "b", so both end and each reports once through
        // onPlayEnd.
        Engine.Run(2.1f);
        Assert.False(AudioLogic.IsPlaying(a));
        Assert.Equal(0, AudioLogic.IsPlaying("b"));
        Assert.Equal(new[] { a + "a", b + "b" }, ended.OrderBy(s => s));
        Assert.True(AudioLogic.IsPlaying(loop));
        Assert.True(Source(loop).isPlaying);

        // The freed players serve the next plays; the cap refuses a third "b".
        Assert.NotEqual(0, AudioLogic.PlayCapped(2, "b", emitter, 0f, false));
        Assert.NotEqual(0, AudioLogic.PlayCapped(2, AudioLogic.GetClip("b"), emitter, 0f));
        Assert.Equal(0, AudioLogic.PlayCapped(2, "b", emitter, 0f, false));
        Assert.Equal(players, Object.FindObjectsOfType<AudioObj>().Length);

        // With a 1 s delay the id comes back at once and IsPlaying is already true, but the source
        // stays silent at 0.5 s and sounds by 1.1 s, at the position given.
        int late = AudioLogic.PlayDelayed(1f, "a", new Vector3(0f, 0f, 7f), 0f, false);
        Engine.Run(0.5f);
        Assert.True(AudioLogic.IsPlaying(late));
        Assert.False(Source(late).isPlaying);
        Engine.Run(0.6f);
        Assert.True(Source(late).isPlaying);
        Assert.Equal(new Vector3(0f, 0f, 7f), Player(late).transform.position);
    }

    [Fact]
    public void StopsAndPausesByNameIdChannelAndAllButMusic()
    {
        // "music" loops; "voice" and "long" last 10 s, longer than this whole test, so only the
        // stops below end them.
        int music = AudioLogic.Play("music", 0f, true);
        int voice = AudioLogic.Play("voice", 0f, false);
        int fx = AudioLogic.Play("long", 0f, false);
        Engine.Frame();

        // Pausing by name freezes the source's time across 0.5 s while IsPlaying stays true, so a
        // paused play keeps its player.
        AudioLogic.Pause("long");
        float at = Source(fx).time;
        Engine.Run(0.5f);
        Assert.Equal(at, Source(fx).time);
        Assert.True(AudioLogic.IsPlaying(fx));
        AudioLogic.UnPause("long");
        Engine.Frame();
        Assert.True(Source(fx).time > at);

        // A play on a paused channel starts paused.
        AudioLogic.PauseAllAudio(true);
        int late = AudioLogic.Play("a", 0f, false);
        // With true, the Music channel is left running while voice and fx are paused.
        Assert.True(Source(music).isPlaying);
        Assert.False(Source(voice).isPlaying || Source(fx).isPlaying || Source(late).isPlaying);
        // Unpausing Fx resumes both the earlier fx play and the one started while paused; voice
        // stays paused until its own channel is unpaused.
        AudioLogic.UnPauseChannel(Channel.Fx);
        Assert.True(Source(fx).isPlaying && Source(late).isPlaying);
        Assert.False(Source(voice).isPlaying);
        AudioLogic.PauseChannel(Channel.Music);
        Assert.False(Source(music).isPlaying);
        AudioLogic.UnPauseChannel(Channel.Music);
        AudioLogic.UnPauseChannel(Channel.Voice);
        Assert.True(Source(music).isPlaying && Source(voice).isPlaying);

        // With a fade the volume goes down, then the play ends; without one it ends at the next frame.
        AudioLogic.Stop(fx, 1f);
        // With a 0.5 s fade on the Voice channel, voice is still alive about 0.4 s in and gone by
        // 0.7 s.
        AudioLogic.StopChannel(Channel.Voice, 0.5f);
        AudioLogic.Stop("a");
        Engine.Frame();
        Assert.False(AudioLogic.IsPlaying(late));
        Engine.Run(0.4f);
        // This is about 0.42 s into a 1 s fade from full volume, so the value lies between 0.4 and
        // 0.7; the play has ended by about 1.2 s.
        Assert.InRange(Source(fx).volume, 0.4f, 0.7f);
        Assert.True(AudioLogic.IsPlaying(voice));
        Engine.Run(0.3f);
        Assert.False(AudioLogic.IsPlaying(voice));
        Engine.Run(0.5f);
        Assert.False(AudioLogic.IsPlaying(fx));

        int other = AudioLogic.Play("long", 0f, false);
        // With true, music is spared as it was by PauseAllAudio(true); StopChannel(Music) then
        // ends it at the next frame.
        AudioLogic.StopAllAudio(true);
        Engine.Frame();
        Assert.False(AudioLogic.IsPlaying(other));
        Assert.True(AudioLogic.IsPlaying(music));
        AudioLogic.StopChannel(Channel.Music);
        Engine.Frame();
        Assert.False(AudioLogic.IsPlaying(music));
    }

    [Fact]
    public void VolumesNormaliseEachPlayAndFadesAndCrossFadesMoveThem()
    {
        AudioLogic logic = AudioLogic.Instance;
        int music = AudioLogic.Play("music", 0f, true);
        int voice = AudioLogic.Play("voice", 0f, false);
        int fx = AudioLogic.Play("long", 0f, false);
        // Set after the plays start, these volumes reach the live sources. Each source is clip
        // volume × Volume × channel volume: music 0.8 × 0.5 × 0.5 = 0.2 and voice 1 × 0.5 × 0.2 =
        // 0.1. For fx, 1 × 0.5 × x = 0.5 gives x = 1, so a SoundVolume of 2 acts as 1.
        logic.Volume = 0.5f;
        logic.MusicVolume = 0.5f;
        logic.VoiceVolume = 0.2f;
        logic.SoundVolume = 2f;
        Assert.Equal(0.2f, Source(music).volume, 3);
        Assert.Equal(0.1f, Source(voice).volume, 3);
        Assert.Equal(0.5f, Source(fx).volume, 3);

        // The target 0.4 is also scaled by the master Volume: 0.4 × 0.5 = 0.2 after the 1 s fade.
        Assert.True(AudioLogic.FadeVolume(fx, 0.4f, 1f));
        Engine.Run(1.1f);
        Assert.Equal(0.2f, Source(fx).volume, 3);

        // The origin fades out and stops while the destination fades in.
        int next = AudioLogic.CrossFade(music, "long", 1f, false);
        Engine.Run(0.5f);
        // Halfway through a 1 s crossfade, music coming down from 0.2 is near 0.1, and the new
        // play is near half of its full 0.5.
        Assert.InRange(Source(music).volume, 0.05f, 0.15f);
        Assert.InRange(Source(next).volume, 0.15f, 0.35f);
        Engine.Run(0.6f);
        Assert.False(AudioLogic.IsPlaying(music));
        // The destination ends at its normal 1 × 0.5 × 1 = 0.5, and the origin has stopped.
        Assert.Equal(0.5f, Source(next).volume, 3);

        // An audio set override clamps its volume and turns semitones into pitch: +12 plays twice as fast.
        logic.Volume = 1f;
        AudioSet set = new AudioSet { volume = 1.5f, pitch = 12 };
        int fast = AudioLogic.Play("a", 0f, false, set);
        Assert.Equal(1f, Source(fast).volume);
        Assert.Equal(2f, Source(fast).pitch, 3);
        // At pitch 2 the 2 s clip ends after about 1 s, so 1.1 s is enough.
        Engine.Run(1.1f);
        Assert.False(AudioLogic.IsPlaying(fast));
    }

    // The tracks a playlist play plays over the given time, in order (a repeat of one track counts once).
    static List<string> Tracks(int id, float seconds)
    {
        var heard = new List<string>();
        // Steps one 60 Hz frame at a time; 3.5 s gives 210 frames, room for three 1 s tracks and
        // the start of a fourth.
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            AudioObj player = Player(id);
            // A freed player or an empty clip gives null, so frames after the playlist ends add
            // nothing.
            string track = player != null && player.clip != null ? player.clip.clipName : null;
            if (track != null && (heard.Count == 0 || heard[heard.Count - 1] != track)) heard.Add(track);
            Engine.Frame();
        }
        return heard;
    }

    [Fact]
    public void PlaylistsPlayTheirTracksAsTheirOptionSays()
    {
        // By prefix, CreatePlaylist gathers step1 to step3 in library order; by list, it keeps the
        // given order and drops names the library lacks.
        AudioPlaylist steps = AudioLogic.CreatePlaylist("steps", "step");
        Assert.Equal(new[] { "step1", "step2", "step3" }, steps.playlist.Select(c => c.clipName));
        AudioPlaylist picked = AudioLogic.CreatePlaylist("picked", new List<string> { "step3", "missing", "step1" });
        Assert.Equal(new[] { "step3", "step1" }, picked.playlist.Select(c => c.clipName));
        // A name already taken by a clip ("a") makes CreatePlaylist return null.
        Assert.Null(AudioLogic.CreatePlaylist("a", "step"));
        ClipsLibrary library = AudioLogic.Instance.clipsLibrary;
        Assert.Same(AudioLogic.GetClip("step2"), library.GetClip("step2"));
        // GetClip on a playlist's name returns one of its tracks, not null.
        Assert.Contains(library.GetClip("picked"), picked.playlist);
        Assert.Null(library.GetClip("nothing"));

        // After Move(0, 2) the order is step3, step2, step1. A single onPlayEnd fires for the
        // whole playlist under its own name, not one per track.
        steps.Move(0, 2);
        int id = AudioLogic.Play("steps", 0f, false);
        Assert.Equal(id, AudioLogic.IsPlaying("steps"));
        Assert.Equal(new[] { "step3", "step2", "step1" }, Tracks(id, 3.5f));
        Assert.Equal(new[] { id + "steps" }, ended);
        // An empty playlist gives no clip and no play; its player goes back to the pool and serves the next play.
        AudioLogic.CreatePlaylist("empty", new List<string> { "missing" });
        Assert.Null(library.GetClip("empty"));
        Assert.Equal(0, AudioLogic.Play("empty", 0f, false));
        // The id returned by playing "a" is the one IsPlaying("a") gives back, so the pool still
        // works after the refused play.
        Assert.Equal(AudioLogic.Play("a", 0f, false), AudioLogic.IsPlaying("a"));

        // continuous wraps round, so after step1 the list starts again with step3 within the 3.5
        // s.
        steps.option = PlaylistOption.continuous;
        id = AudioLogic.Play("steps", 0f, false);
        Assert.Equal(new[] { "step3", "step2", "step1", "step3" }, Tracks(id, 3.5f));
        AudioLogic.Stop("steps");

        // singleTrack plays only the track at startTrack, here index 1 (step2). It ends after that
        // track unless looped; looped, it still plays at 2.5 s, past its 1 s length.
        steps.option = PlaylistOption.singleTrack;
        steps.startTrack = 1;
        id = AudioLogic.Play("steps", 0f, false);
        Assert.Equal(new[] { "step2" }, Tracks(id, 2f));
        Assert.False(AudioLogic.IsPlaying(id));
        id = AudioLogic.Play("steps", 0f, true);
        Engine.Run(2.5f);
        Assert.True(AudioLogic.IsPlaying(id));
        AudioLogic.Stop(id);

        // onceRandom plays one of the two tracks once and ends; continuousRandom keeps drawing
        // from them and still plays at 3.5 s.
        picked.option = PlaylistOption.onceRandom;
        id = AudioLogic.Play("picked", 0f, false);
        Assert.Single(Tracks(id, 2f), t => t == "step3" || t == "step1");
        Assert.False(AudioLogic.IsPlaying(id));

        picked.option = PlaylistOption.continuousRandom;
        id = AudioLogic.Play("picked", 0f, false);
        Assert.All(Tracks(id, 3.5f), t => Assert.Contains(t, new[] { "step3", "step1" }));
        Assert.True(AudioLogic.IsPlaying(id));
    }

    /// <summary>
    /// A gravity-free sphere of radius 0.5 moving at a fixed velocity on the given layer; the event
    /// test uses its speed to tell soft hits from hard ones.
    /// </summary>
    static Rigidbody Ball(string name, int layer, Vector3 at, Vector3 velocity)
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.position = at;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = velocity;
        return body;
    }

    [Fact]
    public void EventTriggerPlaysOnStartEnableHitsAndTriggersAfterItsCoolDown()
    {
        int layer = LayerMask.NameToLayer("Characters");
        AudioEventTrigger door = null, wall = null, gate = null;
        Engine.Build(() =>
        {
            door = new GameObject("Door").AddComponent<AudioEventTrigger>();
            door.transform.position = new Vector3(0f, 5f, 0f);
            door.emitSoundAt = AudioEmitterOption.FollowThis;
            door.onStart = true;
            door.startEvent = new AudioEvent { clipName = "a" };
            door.onEnable = true;
            door.enableEvent = new AudioEvent { clipName = "b" };
            AudioEventTrigger mute = new GameObject("Mute").AddComponent<AudioEventTrigger>();
            mute.onStart = true;
            // An empty clip name makes the trigger log and play nothing, which the log and count
            // checks below confirm.
            mute.startEvent = new AudioEvent { clipName = "" };

            wall = new GameObject("Wall").AddComponent<AudioEventTrigger>();
            // A 1 × 1 × 20 box at the origin, spanning z -10 to 10 with its face at x -0.5; balls
            // start at x -1.5, so their surfaces start 0.5 from that face.
            wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 20f);
            wall.reactionLayer = 1 << layer;
            wall.onCollisionEnter = true;
            wall.collisionEnterEvent = new AudioEvent { clipName = "hit", emitSoundAt = AudioEmitterOption.HitPosition };
            wall.waitBeforePlayAgain = 1f;
            wall.onCollisionExit = true;
            wall.collisionExitEvent = new AudioEvent { clipName = "voice" };

            gate = new GameObject("Gate").AddComponent<AudioEventTrigger>();
            gate.transform.position = new Vector3(20f, 0f, 0f);
            BoxCollider box = gate.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            gate.reactionLayer = 1 << layer;
            gate.emitSoundAt = AudioEmitterOption.FollowCollider;
            gate.onTriggerEnter = true;
            gate.triggerEnterEvent = new AudioEvent { clipName = "in" };
            gate.onTriggerExit = true;
            gate.triggerExitEvent = new AudioEvent { clipName = "out" };
        });
        // The enable event fires during Build, so "b" already plays; the start sound "a" follows
        // within 0.1 s at the door's position.
        Assert.Equal(1, Playing("b"));
        Engine.Run(0.1f);
        Assert.Equal(door.transform.position, Player(AudioLogic.IsPlaying("a")).transform.position);
        Assert.Contains("AudioEventTrigger, clipName cannot be played because is null.", Engine.Logs);
        // Exactly two plays, "a" and "b": the muted trigger added none.
        Assert.Equal(2, Object.FindObjectsOfType<AudioObj>().Count(o => o.State == AudioState.playing));
        // Disabling and enabling the door fires its enable event again, giving a second "b".
        door.gameObject.SetActive(false);
        door.gameObject.SetActive(true);
        Assert.Equal(2, Playing("b"));

        // Too soft, or on a layer it doesn't react to: no sound.
        Ball("Soft", layer, new Vector3(-1.5f, 0f, -8f), new Vector3(0.5f, 0f, 0f));
        Ball("Other", 0, new Vector3(-1.5f, 0f, -5f), new Vector3(4f, 0f, 0f));
        Engine.Run(1.5f);
        Assert.Equal(0, Playing("hit"));

        // Switched off and on, the wall plays again; a ball hitting the wall (no rigidbody) plays its own sound.
        wall.enabled = false;
        wall.enabled = true;
        AudioEventTrigger ball = Ball("Hard", layer, new Vector3(-1.5f, 0f, -2f), new Vector3(4f, 0f, 0f)).gameObject.AddComponent<AudioEventTrigger>();
        // Mask 1 is layer 0, the layer the wall keeps since it is never set.
        ball.reactionLayer = 1;
        ball.onCollisionEnter = true;
        ball.collisionEnterEvent = new AudioEvent { clipName = "long" };
        Engine.Run(0.3f);
        Assert.Equal(1, Playing("hit"));
        Assert.Equal(1, Playing("long"));
        // HitPosition puts the hit sound at the contact point, x -0.5 on the wall's face.
        Assert.Equal(-0.5f, Player(AudioLogic.IsPlaying("hit")).transform.position.x, 1);
        // Hard hits at about 0.25 s, so the 1 s cool-down runs to about 1.25 s. Soon hits at about
        // 0.55 s and is refused; Later, made at 1.3 s, hits at about 1.55 s and plays.
        Ball("Soon", layer, new Vector3(-1.5f, 0f, 1f), new Vector3(4f, 0f, 0f));
        Engine.Run(0.5f);
        Assert.Equal(1, Playing("hit"));
        Engine.Run(0.5f);
        Ball("Later", layer, new Vector3(-1.5f, 0f, 4f), new Vector3(4f, 0f, 0f));
        Engine.Run(0.3f);
        Assert.Equal(2, Playing("hit"));

        // The gate's unit box spans x 19.5 to 20.5. At 2 m/s the ball enters after about 0.25 s
        // and leaves after about 1.25 s, and FollowCollider puts the sounds on the ball.
        Rigidbody walker = Ball("Walker", layer, new Vector3(18.5f, 0f, 0f), new Vector3(2f, 0f, 0f));
        Engine.Run(0.4f);
        Assert.Equal(walker.transform.position, Player(AudioLogic.IsPlaying("in")).transform.position);
        Assert.Equal(0, Playing("out"));
        Engine.Run(1f);
        Assert.Equal(1, Playing("out"));

        // Sliding off the wall's end plays its exit sound.
        Ball("Slider", layer, new Vector3(-1f, 0f, 9.5f), new Vector3(0f, 0f, 4f));
        Engine.Run(0.5f);
        Assert.Equal(1, Playing("voice"));
    }
}
