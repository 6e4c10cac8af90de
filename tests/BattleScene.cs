// The host's part for the battle tests (what the scene file, the prefabs and the animation controller give in
// Unity), with blank art: character prefabs under Resources "Characters", the battle scene, and the frames in
// which the controller plays the states the scripts read (HashID).
using System;
using System.Collections.Generic;
using CallaRio;
using RootMotion.FinalIK;
using UnityEngine;
using Vuforia;

static class BattleScene
{
    public static int Layer => LayerMask.NameToLayer("Characters");
    public static LayerMask Mask => LayerMask.GetMask("Characters");

    public static T Child<T>(Transform parent, string name, Vector3 at) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = at;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static PoolManager Pool<T>(Transform parent, string name) where T : PoolObject
    {
        T item = Engine.Asset(new GameObject(name + "FX").AddComponent<T>());
        PoolManager pool = Child<PoolManager>(parent, name, Vector3.zero);
        pool.prefab = new PoolObject[] { item };
        pool.initializeOnStart = true;
        return pool;
    }

    /// A dinosaur (call inside Engine.Build): body and head colliders, animator, one blank sound, footstep and hit
    /// pools, sight, touch, brain, IK and a health bar. Registered under Characters/name.
    public static GameObject Prefab<TBrain, TCharacter>(string name, float strength, float weight, float speed, bool hosting)
        where TBrain : CharacterBrain where TCharacter : AbstractCharacter
    {
        GameObject go = new GameObject(name) { layer = Layer };
        go.AddComponent<Rigidbody>();
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 0.5f, 0f);
        BoxCollider head = Child<BoxCollider>(go.transform, "Head", new Vector3(0f, 1.25f, 0.25f));
        head.size = Vector3.one * 0.5f;
        head.gameObject.layer = Layer;
        go.AddComponent<TNObject>();

        SphereCollider view = Child<SphereCollider>(go.transform, "Sight", Vector3.zero);
        view.isTrigger = true;
        view.radius = 5f;
        SightSense sight = view.gameObject.AddComponent<SightSense>();
        sight.eyes = head.transform;
        sight.viewRangeCollider = view;
        sight.sightLayer = Mask;
        TouchSense touch = go.AddComponent<TouchSense>();
        touch.touchSenseLayer = Mask;

        ClipsLibrary sounds = ScriptableObject.CreateInstance<ClipsLibrary>();
        ClipAudio roar = ScriptableObject.CreateInstance<ClipAudio>();
        roar.clipName = "roar";
        roar.audioClip = AudioClip.Create("roar", 44100, 1, 44100, false);
        roar.audioSet = new AudioSet();
        sounds.clipsList = new List<ClipAudio> { Engine.Asset(roar) };
        sounds.playlistList = new List<AudioPlaylist>();
        CharacterBehaviour behaviour = go.AddComponent<CharacterBehaviour>();
        behaviour.advancedSettings = new CharacterBehaviour.AdvancedSettings();
        behaviour.groundSounds = Engine.Asset(sounds);
        behaviour.soundsName = new CharacterBehaviour.SoundsName
        { attack = "roar", idle = "roar", damage = "roar", hit = "roar", hitBlock = "roar", block = "roar", walk = "roar", winning = "roar", death = "roar" };
        behaviour.footStepParticle = Pool<ParticleScale>(go.transform, "FootSteps");

        TBrain brain = go.AddComponent<TBrain>();
        NavMeshAgent agent = go.GetComponent<NavMeshAgent>(); // the AI brains' (RequireComponent)
        if (agent != null) agent.stoppingDistance = 1.5f;
        brain.sight = sight;
        brain.touch = touch;
        brain.hosting = hosting;
        go.AddComponent<CharacterFX>().hitPool = Pool<InactiveAfter>(go.transform, "Hits");
        TCharacter character = go.AddComponent<TCharacter>();
        character.param = new Parameters { characterName = name, characterThumbPath = name, strength = strength, weight = weight, speed = speed, health = 10f, canDie = true };
        character.brain = brain;
        character.body = behaviour;

        FBBIKController ik = go.AddComponent<FBBIKController>();
        ik.character = character;
        ik.isLookAtActive = true;
        ik.fbbik = go.AddComponent<FullBodyBipedIK>();
        ik.lookAt = go.AddComponent<LookAtIK>();
        ik.aimLookAt = Child<Transform>(go.transform, "Aim", Vector3.forward);
        ik.amplifier = go.AddComponent<RootMotion.FinalIK.Demos.Amplifier>();
        LookAtTarget look = Child<LookAtTarget>(head.transform, "Look", Vector3.zero);
        look.sightSense = sight;
        look.aim = Child<MeshRenderer>(look.transform, "LookAim", Vector3.forward).transform;
        UISlider bar = Child<UISlider>(go.transform, "Health", Vector3.up * 2f);
        bar.foregroundWidget = Child<UIWidget>(bar.transform, "Foreground", Vector3.zero);
        bar.gameObject.AddComponent<HealthSlider>();

        Engine.Register(ConstantKey.R_CharacterPath + "/" + name, go);
        return go;
    }

    public static UIButtonConfig Button(Transform parent, string name, UIButtonConfig.Trigger trigger)
    {
        UIButtonConfig button = Child<BoxCollider>(parent, name, Vector3.zero).gameObject.AddComponent<UIButtonConfig>();
        button.gameObject.layer = LayerMask.NameToLayer("GUI");
        button.buttonName = name;
        button.trigger = trigger;
        return button;
    }

    /// The battle scene (call inside Engine.Build): camera, marker, input UI and the single-player start, which
    /// spawns the stored character at the origin facing +z.
    public static InputController Battle()
    {
        Camera cam = new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 6f, -6f);
        cam.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
        GameObject marker = new GameObject("ImageTarget");
        marker.AddComponent<TrackableBehaviour>();
        marker.AddComponent<TrackableEventHandler>();
        GameObject ui = new GameObject("UI Root") { layer = LayerMask.NameToLayer("GUI") };
        ui.AddComponent<Camera>();
        ui.AddComponent<UICamera>();
        InputController input = ui.AddComponent<InputController>();
        input.joystick = Child<NGUIJoystick>(ui.transform, "Joystick", Vector3.zero);
        input.buttons = new List<UIButtonConfig>
        { Button(ui.transform, "Attack", UIButtonConfig.Trigger.OnClick), Button(ui.transform, "Defend", UIButtonConfig.Trigger.OnPress) };
        new GameObject("SinglePlayer").AddComponent<SinglePlayerController>().cameraMaskLayer = Mask;
        return input;
    }

    /// A character placed in the scene (call inside Engine.Build), by default facing the player.
    public static T Place<T>(GameObject prefab, Vector3 at, float yaw = 180f) where T : Component
    {
        return ((GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.Euler(0f, yaw, 0f))).GetComponent<T>();
    }

    /// Frames in which the animation controller plays its part: attack start, threat, end; defence while the
    /// defend bool holds; block, damage, take-off and landing back to grounded when their clip is over. Root motion:
    /// walking moves forward with the forward parameter, the threat clip lunges 0.75 forward and the end clip steps back.
    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Ceiling(seconds * 60f - 1e-3); i++)
        {
            foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>())
            {
                AnimatorStateInfo s = a.GetCurrentAnimatorStateInfo(0);
                bool over = s.normalizedTime >= 1f;
                int h = s.nameHash;
                float step = h == HashID.StateGrounded ? Mathf.Clamp(a.GetFloat(HashID.FloatForward), 0f, 2f)
                    : h == HashID.StateAttackThreat ? 0.75f : h == HashID.StateAttackEnd ? -0.75f : 0f;
                a.transform.position += a.transform.forward * step * Time.deltaTime;
                if (h == HashID.StateAttackStart && over) a.Play(HashID.StateAttackThreat);
                else if (h == HashID.StateAttackThreat && over) a.Play(HashID.StateAttackEnd);
                else if ((h == HashID.StateAttackEnd || h == HashID.StateBlock || h == HashID.StateDamage || h == HashID.StateBeginFly || h == HashID.StateEndFly) && over) a.Play(HashID.StateGrounded);
                else if (h == HashID.StateDefendWait && !a.GetBool(HashID.BoolDefend)) a.Play(HashID.StateGrounded);
                else if (h == HashID.StateGrounded && a.GetBool(HashID.BoolAttack)) a.Play(HashID.StateAttackStart);
                else if (h == HashID.StateGrounded && a.GetBool(HashID.BoolDefend)) a.Play(HashID.StateDefendWait);
                else if (h == 0) a.Play(HashID.StateGrounded);
            }
            Engine.Frame();
        }
    }

    public static int State(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash;
}
