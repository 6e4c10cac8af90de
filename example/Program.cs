// The start: the host's part (what Unity's player, the scene file, the prefabs and the animation controller do) for
// the single-player battle, with blank art. The game's own scripts do the rest: SinglePlayerController spawns the
// chosen dinosaur on the marker, the Attack button drives its brain, an AIBrain opponent chases and fights, and
// CharacterBrain settles every hit. The program prints what they computed.
using System;
using System.Collections.Generic;
using System.IO;
using CallaRio;
using UnityEngine;
using Vuforia;

static class Program
{
    static int Layer => LayerMask.NameToLayer("Characters");

    static T Child<T>(Transform parent, string name, Vector3 at) where T : Component
    {
        GameObject go = new GameObject(name) { layer = parent.gameObject.layer };
        go.transform.parent = parent;
        go.transform.localPosition = at;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A dinosaur prefab under Resources "Characters" (blank art): body and head colliders, animator, one sound,
    // footstep dust, sight, touch, its brain and the IK the death reads.
    static GameObject Prefab<TBrain>(string name, float strength, float weight, float speed) where TBrain : CharacterBrain
    {
        GameObject go = new GameObject(name) { layer = Layer };
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        BoxCollider head = Child<BoxCollider>(go.transform, "Head", new Vector3(0f, 1.25f, 0.25f));
        head.size = Vector3.one * 0.5f;
        SphereCollider view = Child<SphereCollider>(go.transform, "Sight", Vector3.zero);
        view.gameObject.layer = 0;
        view.isTrigger = true;
        view.radius = 5f;
        SightSense sight = view.gameObject.AddComponent<SightSense>();
        sight.eyes = head.transform;
        sight.viewRangeCollider = view;
        sight.sightLayer = LayerMask.GetMask("Characters");
        TouchSense touch = go.AddComponent<TouchSense>();
        touch.touchSenseLayer = sight.sightLayer;

        ClipAudio roar = ScriptableObject.CreateInstance<ClipAudio>();
        roar.clipName = "roar";
        roar.audioClip = AudioClip.Create("roar", 44100, 1, 44100, false);
        roar.audioSet = new AudioSet();
        ClipsLibrary sounds = ScriptableObject.CreateInstance<ClipsLibrary>();
        sounds.clipsList = new List<ClipAudio> { roar };
        sounds.playlistList = new List<AudioPlaylist>();
        CharacterBehaviour body = go.AddComponent<CharacterBehaviour>();
        body.advancedSettings = new CharacterBehaviour.AdvancedSettings();
        body.groundSounds = Engine.Asset(sounds);
        body.soundsName = new CharacterBehaviour.SoundsName
        { attack = "roar", idle = "roar", damage = "roar", hit = "roar", hitBlock = "roar", block = "roar", walk = "roar", winning = "roar", death = "roar" };
        ParticleScale dust = Engine.Asset(new GameObject("Dust").AddComponent<ParticleScale>());
        body.footStepParticle = Child<PoolManager>(go.transform, "FootSteps", Vector3.zero);
        body.footStepParticle.prefab = new PoolObject[] { dust };
        body.footStepParticle.initializeOnStart = true;

        TBrain brain = go.AddComponent<TBrain>();
        brain.sight = sight;
        brain.touch = touch;
        brain.hosting = typeof(TBrain) == typeof(CharacterBrain); // the player's brain settles the hits
        NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
        if (agent != null) agent.stoppingDistance = 1.5f;
        Character character = go.AddComponent<Character>();
        character.param = new Parameters { characterName = name, strength = strength, weight = weight, speed = speed, health = 10f, canDie = true };
        character.brain = brain;
        character.body = body;
        FBBIKController ik = go.AddComponent<FBBIKController>();
        ik.character = character;
        ik.fbbik = go.AddComponent<RootMotion.FinalIK.FullBodyBipedIK>();
        ik.lookAt = go.AddComponent<RootMotion.FinalIK.LookAtIK>();
        ik.amplifier = go.AddComponent<RootMotion.FinalIK.Demos.Amplifier>();
        Engine.Register(ConstantKey.R_CharacterPath + "/" + name, go);
        return go;
    }

    // One frame with the animation controller's part: it plays the states the scripts read (HashID) from the
    // parameters they set, and its clips' root motion: walking with the forward parameter, the attack's lunge.
    static void Frame()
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
            else if ((h == HashID.StateAttackEnd || h == HashID.StateBlock || h == HashID.StateDamage) && over) a.Play(HashID.StateGrounded);
            else if (h == HashID.StateDefendWait && !a.GetBool(HashID.BoolDefend)) a.Play(HashID.StateGrounded);
            else if (h == HashID.StateGrounded && a.GetBool(HashID.BoolAttack)) a.Play(HashID.StateAttackStart);
            else if (h == HashID.StateGrounded && a.GetBool(HashID.BoolDefend)) a.Play(HashID.StateDefendWait);
            else if (h == 0) a.Play(HashID.StateGrounded);
        }
        Engine.Frame();
    }

    static void Main()
    {
        Engine.Reset();
        Engine.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-example"));

        GameObject raptorPrefab = null;
        UIButtonConfig attack = null;
        TweenScale finish = null;
        TrackableBehaviour marker = null;
        Engine.Build(() =>
        {
            Prefab<CharacterBrain>("TRex", 8f, 6f, 5f);
            raptorPrefab = Prefab<AIBrain>("Raptor", 6f, 4f, 8f);

            // The battle scene: AR camera, marker, the on-screen controls, the single-player start, the AI.
            Camera cam = new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 6f, -6f);
            cam.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
            marker = new GameObject("ImageTarget").AddComponent<TrackableBehaviour>();
            marker.gameObject.AddComponent<TrackableEventHandler>();
            GameObject ui = new GameObject("UI Root") { layer = LayerMask.NameToLayer("GUI") };
            ui.AddComponent<Camera>();
            ui.AddComponent<UICamera>();
            InputController input = ui.AddComponent<InputController>();
            input.joystick = Child<NGUIJoystick>(ui.transform, "Joystick", Vector3.zero);
            attack = Child<BoxCollider>(ui.transform, "Attack", Vector3.zero).gameObject.AddComponent<UIButtonConfig>();
            attack.buttonName = "Attack";
            input.buttons = new List<UIButtonConfig> { attack };
            SinglePlayerController start = new GameObject("SinglePlayer").AddComponent<SinglePlayerController>();
            start.cameraMaskLayer = LayerMask.GetMask("Characters");
            start.transform.position = new Vector3(0f, 0f, -2f); // off the origin, where AIBrain's first goal stands
            UnityEngine.Object.Instantiate(raptorPrefab, new Vector3(0f, 0f, 4f), Quaternion.Euler(0f, 180f, 0f));
            finish = new GameObject("FinishPanel").AddComponent<TweenScale>(); // the finish panel grows in when a fighter dies
            finish.enabled = false;
            finish.transform.localScale = finish.from = Vector3.zero;
            new GameObject("GUI").AddComponent<GUIController>().tweenFinishPanel = finish;
        });
        Frame();
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);

        Character[] fighters = UnityEngine.Object.FindObjectsOfType<Character>();
        Character you = fighters[0].brain is AIBrain ? fighters[1] : fighters[0];
        Character ai = you == fighters[0] ? fighters[1] : fighters[0];
        Console.WriteLine("Chosen: " + IZUtility.GetCharacterParameterFromPP().characterName + ". Battle: " + you.param.characterName + " (you) vs " + ai.param.characterName + " (AI)");
        Character loser = null;
        HashSet<string> lines = new HashSet<string>(); // a swing touches with several colliders: one line per event and frame
        Action<string> print = line => { if (lines.Add(line)) Console.WriteLine(line); };
        foreach (Character c in fighters)
        {
            Character fighter = c;
            ((CharacterBrain)c.brain).onDamage += (pos, force, health) =>
                print(string.Format("{0,6:F2}s  {1} is hit: health {2:F2}", Time.time, fighter.param.characterName, health));
            ((CharacterBrain)c.brain).onHit += (pos, force) => print(string.Format("{0,6:F2}s  {1} blocks", Time.time, fighter.param.characterName));
            c.onDeath += dead => loser = (Character)dead;
        }

        int presses = 0;
        while (loser == null && Time.time < 600f)
        {
            if (attack.isEnabled) // the game enables Attack only with the opponent in sight and no move running
            {
                UICamera.Notify(attack.gameObject, "OnClick", null);
                presses++;
            }
            Frame();
        }
        for (int i = 0; i < 60; i++) Frame();
        if (loser == null)
        {
            Console.WriteLine("No winner after " + Time.time + " s");
            Environment.Exit(1);
        }
        Character winner = loser == you ? ai : you;
        Console.WriteLine(string.Format("{0} is down ({1:F2}, dying: {2}). {3} wins with {4:F2} health, after {5} Attack presses, in {6:F1} s.",
            loser.param.characterName, loser.param.health, loser.body.State.isDying, winner.param.characterName, winner.param.health, presses, Time.time));
        Console.WriteLine("Finish panel: " + (finish.transform.localScale == Vector3.one ? "shown" : "not shown"));
    }
}
