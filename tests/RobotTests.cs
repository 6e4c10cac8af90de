/*
 * Tests for the robot scene scripts, driven by frames at 60 per second. Robot builds the shared
 * scene: a camera yawed to look along +x, a joystick, and a robot carrying a character controller,
 * a walkController and a model child with three 2 s clips. Starts counts how often a sound begins
 * over a span of frames. The tests cover joystick walking interrupted by OnPlayAnimation messages,
 * lifeSizeController scaling the robot and its walk parameters through two buttons, and scripts
 * that run on their own: a ground scale loop, eye texture scrolling, tail regeneration and hand
 * sounds.
 */
using System;
using UnityEngine;
using Xunit;

// The robot walk: the robot under the joystick (walkController), its life size (lifeSizeController), its tail,
// hand, ground and eyes, as the game's scripts compute it.
public class RobotTests : EngineTest
{
    static AudioSource Sound(GameObject go, float seconds)
    {
        AudioSource s = go.AddComponent<AudioSource>();
        s.playOnAwake = false;
        // The sample count is seconds times 44100 at 44100 Hz, so the clip lasts the given number
        // of seconds.
        s.clip = AudioClip.Create("clip", (int)(seconds * 44100), 1, 44100, false);
        return s;
    }

    // The robot scene: a camera looking along +x, the joystick, and the robot (character controller, walk
    // controller, a model child with walk, idle and hero clips) standing 1 above the marker.
    static walkController Robot()
    {
        Camera cam = new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        // Yaw 90 points the camera along +x, so the joystick's up direction maps onto +x in the
        // world.
        cam.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
        new GameObject("Joystick").AddComponent<NGUIJoystick>();
        GameObject robot = new GameObject("Robot");
        robot.transform.position = Vector3.up;
        Animation model = BattleScene.Child<Animation>(robot.transform, "Model", Vector3.zero);
        foreach (string clip in new[] { "walk", "idle", "hero" })
            model.AddClip(new AnimationClip { name = clip, length = 2f }, clip);
        robot.AddComponent<CharacterController>();
        walkController walk = robot.AddComponent<walkController>();
        walk.walkSound = Sound(robot, 0.5f);
        walk.walkAudioSynch = 0.25f;
        walk.genericRoboticSound = Sound(robot, 0.2f);
        return walk;
    }

    // Runs frames for seconds and counts the times the sound starts.
    static int Starts(AudioSource s, float seconds)
    {
        int starts = 0;
        // Frames are counted at 60 per second, so 2.9 s runs 174 frames.
        for (int i = 0; i < Math.Round(seconds * 60f); i++)
        {
            bool was = s.isPlaying;
            Engine.Frame();
            // A start counts only on a change from silent to playing between two frames; a sound
            // playing throughout adds nothing.
            if (s.isPlaying && !was) starts++;
        }
        return starts;
    }

    [Fact]
    public void JoystickWalksTheRobotAndAnimationsInterruptTheWalk()
    {
        walkController walk = null;
        Engine.Build(() => walk = Robot());
        Animation model = walk.GetComponentInChildren<Animation>();
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, walk.transform.position); // fell to the ground
        Assert.True(model.IsPlaying("idle"));

        UnityEngine.Object.FindObjectOfType<NGUIJoystick>().position = new Vector2(0f, 1f); // up: away from the camera
        Assert.Equal(4, Starts(walk.walkSound, 2.9f)); // one step sound per 0.5 + 0.25 s
        Assert.True(model.IsPlaying("walk"));
        Assert.Equal(3f, walk.GetSpeed(), 2);
        Assert.Equal(2f, model["walk"].speed, 2); // ground speed 3 / speedDivision 1.5
        Assert.Equal(0.075f, walk.walkSound.volume, 3);
        Assert.Equal(0f, walk.transform.position.y);
        // At ground speed 3 for 2.9 s the robot covers at most 8.7; the lower bound of 7.5 leaves
        // room for speeding up and turning from +z.
        Assert.InRange(walk.transform.position.x, 7.5f, 8.7f);
        Assert.InRange(walk.transform.position.z, 0f, 0.2f); // turned smoothly from +z
        Assert.Equal(1f, walk.transform.forward.x, 3); // faces its way

        walk.SendMessage("OnPlayAnimation", "hero");
        Vector3 at = walk.transform.position;
        Engine.Run(1f);
        Assert.True(model.IsPlaying("hero"));
        Assert.Equal(0.5f, model["hero"].speed);
        Assert.Equal(at, walk.transform.position); // no walking meanwhile
        Assert.False(walk.genericRoboticSound.isPlaying);
        // 1.55 s after the message the clip runs backwards, and with the stick still up the robot
        // walks on.
        Engine.Run(0.55f);
        Assert.Equal(-0.5f, model["hero"].speed); // played back
        Assert.True(walk.genericRoboticSound.isPlaying);
        Assert.True(walk.isWalking);
        Assert.True(walk.transform.position.x > at.x + 0.1f);

        UnityEngine.Object.FindObjectOfType<NGUIJoystick>().position = Vector2.zero;
        Engine.Run(1f);
        Assert.True(model.IsPlaying("idle"));

        model.AddClip(new AnimationClip { name = "wave", length = 1f }, "wave");
        walk.SendMessage("OnPlayAnimation", "wave");
        // The 1 s clip at half speed lasts 2 s, so 1.9 s falls short of it and 0.2 s more passes
        // it.
        Engine.Run(1.9f);
        Assert.False(walk.isWalking);
        Engine.Run(0.2f);
        Assert.True(walk.isWalking); // once the clip is over at half speed
    }

    [Fact]
    public void SizeButtonsGrowTheRobotToLifeSizeAndBack()
    {
        lifeSizeController size = null;
        // The clips are indexed in order 0 shrink, 1 grow, 2 big; the OneShots checks below go by
        // these indices.
        AudioClip[] sounds = { AudioClip.Create("shrink", 100, 1, 44100, false), AudioClip.Create("grow", 100, 1, 44100, false), AudioClip.Create("big", 100, 1, 44100, false) };
        UIButton plus = null, minus = null;
        Engine.Build(() =>
        {
            walkController walk = Robot();
            size = new GameObject("LifeSize").AddComponent<lifeSizeController>();
            // The same robot object serves both as the controller to retune and as the object to
            // scale.
            size.robotController = size.currentObject = walk.gameObject;
            // Scale target for plus is 40, for minus 1; every walk parameter asserted below is
            // multiplied by the same 40.
            size.plus = Vector3.one * 40f;
            size.minus = Vector3.one;
            size.speed = 2f;
            size.mainSound = Sound(size.gameObject, 1f);
            size.pandaIsBig = Sound(size.gameObject, 1f);
            size.growSound = sounds;
            Transform ui = new GameObject("UI Root").transform;
            plus = BattleScene.Child<BoxCollider>(ui, "Plus", Vector3.zero).gameObject.AddComponent<UIButton>();
            minus = BattleScene.Child<BoxCollider>(ui, "Minus", Vector3.zero).gameObject.AddComponent<UIButton>();
            // Both buttons call the same OnSize, and plus and minus give opposite results.
            plus.onClick.Add(new EventDelegate(size, "OnSize"));
            minus.onClick.Add(new EventDelegate(size, "OnSize"));
            size.plusButton = plus.gameObject;
            size.minusButton = minus.gameObject;
        });
        walkController robot = size.robotController.GetComponent<walkController>();
        Engine.Frame();

        UICamera.Notify(plus.gameObject, "OnClick", null);
        Assert.Equal(new[] { sounds[1] }, Engine.OneShots);
        Assert.Equal(40f * 40f, robot.speed);
        Assert.Equal(40f * 40f, robot.gravity);
        Assert.Equal(15.9f * 40f, robot.smoothSpeed, 3);
        Assert.Equal(2.2f * 40f, robot.smoothDirection, 3);
        Assert.Equal(30f * 40f, robot.speedTrigger);
        Assert.Equal(36.4f * 40f, robot.speedDivision, 3);
        Engine.Frame();
        // One frame at 1/60 s moves the scale linearly from 1 toward 40: 1 + 39 × 2 / 60 = 2.3.
        Assert.Equal(1f + 39f * 2f / 60f, robot.transform.localScale.x, 3); // toward plus by deltaTime * speed
        Assert.False(plus.gameObject.activeSelf);
        Assert.True(minus.gameObject.activeSelf);
        Engine.Run(2f);
        // After two more seconds the scale is near but not necessarily at 40.
        Assert.InRange(robot.transform.localScale.y, 33f, 40f);
        Assert.Equal(new[] { sounds[1], sounds[2] }, Engine.OneShots); // "big" once

        UICamera.Notify(minus.gameObject, "OnClick", null);
        // Minus restores the base values at once, while the visible scale shrinks over the
        // following frames.
        Assert.Equal(40f, robot.speed);
        Assert.Equal(36.4f, robot.speedDivision);
        Engine.Run(3f);
        Assert.InRange(robot.transform.localScale.x, 1f, 1.2f);
        Assert.True(plus.gameObject.activeSelf);
        Assert.False(minus.gameObject.activeSelf);
        UICamera.Notify(plus.gameObject, "OnClick", null);
        Engine.Run(2f);
        // Shrink plays on minus, then grow and big again on the second plus, so big fires once per
        // growth.
        Assert.Equal(new[] { sounds[1], sounds[2], sounds[0], sounds[1], sounds[2] }, Engine.OneShots); // "big" again
    }

    [Fact]
    public void TailHandGroundAndEyesRunOnTheirOwn()
    {
        UltimateRope tail = null;
        handController hand = null;
        Rigidbody visitor = null;
        scaleLoop ground = null;
        Material eyes = null;
        Engine.Build(() =>
        {
            // The box is 1 high and centred 0.5 down, so its top is at y 0; the tail sphere of
            // radius 0.5 at y 0.5 touches it from the start.
            BoxCollider floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Floor") }.AddComponent<BoxCollider>();
            floor.size = new Vector3(10f, 1f, 10f);
            floor.center = Vector3.down * 0.5f;
            tail = BattleScene.Child<UltimateRope>(null, "Tail", Vector3.up * 0.5f);
            tail.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
            tail.gameObject.AddComponent<Rigidbody>();
            tail.gameObject.AddComponent<CheckTail>();
            hand = BattleScene.Child<handController>(null, "Hand", Vector3.up * 10f);
            hand.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            hand.pauseOne = 0.5f;
            hand.pauseTwo = 1f;
            hand.pauseThree = 1.5f;
            hand.currentAudio = Sound(hand.gameObject, 0.2f);
            visitor = BattleScene.Child<Rigidbody>(null, "Finger", Vector3.up * 20f);
            visitor.useGravity = false;
            visitor.gameObject.AddComponent<SphereCollider>();
            ground = new GameObject("Ground").AddComponent<scaleLoop>();
            MeshRenderer r = new GameObject("Eyes").AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Diffuse"));
            r.gameObject.AddComponent<eyeAnimator>().uvAnimationRate = new Vector2(0.5f, 0f);
            eyes = r.materials[0];
        });

        for (int i = 0; i < 88; i++) Engine.Frame();
        Assert.Equal(new Vector3(8f, 0.1f, 8f), ground.transform.localScale); // value 88 / 10 in integers
        Assert.Equal(5, ground.value); // the cycle starts again
        Engine.Frame();
        Assert.Equal(new Vector3(0f, 0.1f, 0f), ground.transform.localScale);
        // The eyes scroll 0.5 per second; after 89 frames the offset is 0.5 × 89 / 60, about
        // 0.742.
        Assert.Equal(0.5f * 89 / 60, eyes.GetTextureOffset("_MainTex").x, 4);
        Renderer shown = UnityEngine.Object.FindObjectOfType<eyeAnimator>().GetComponent<Renderer>();
        shown.enabled = false;
        // While the renderer is disabled, 30 frames pass with the visible offset unchanged.
        for (int i = 0; i < 30; i++) Engine.Frame();
        Assert.Equal(0.5f * 89 / 60, eyes.GetTextureOffset("_MainTex").x, 4);
        shown.enabled = true;
        Engine.Frame();
        // 89 + 30 + 1 = 120 frames, i.e. 2 s at 0.5 per second, gives 1.
        Assert.Equal(1f, eyes.GetTextureOffset("_MainTex").x, 4); // went on scrolling while hidden

        Engine.Run(2.5f);
        Assert.Equal(2, tail.regenerateCount); // touching the floor since the start: once per resetTime 2 s
        // Raised to 5 with gravity off, the tail no longer touches the floor, so the count stays
        // at 2.
        tail.transform.position = Vector3.up * 5f;
        tail.GetComponent<Rigidbody>().useGravity = false;
        Engine.Run(2.5f);
        Assert.Equal(2, tail.regenerateCount);

        // The finger is placed inside the hand's trigger and stays there for the next 3.5 s.
        visitor.position = hand.transform.position;
        Assert.Equal(3, Starts(hand.currentAudio, 3.5f)); // at 0.5, 1.5 and 3 s
        // Moving the finger away for one frame ends the previous contact before the next trial.
        visitor.position = Vector3.up * 20f;
        Engine.Frame();
        visitor.position = hand.transform.position;
        // 0.4 s is shorter than pauseOne of 0.5, so no sound starts yet.
        Assert.Equal(0, Starts(hand.currentAudio, 0.4f));
        visitor.position = Vector3.up * 20f; // leaves before the first pause is over
        // After leaving before the first pause ends, two more seconds bring no sound, so leaving
        // cancels the pending sequence.
        Assert.Equal(0, Starts(hand.currentAudio, 2f));
    }
}
