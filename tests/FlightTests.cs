/*
 * Drives the battle screen's fly and life-size buttons against a winged character. The tests check
 * button locks, icons, animator controllers, wing sounds, height and scale as time passes. Screen
 * builds the whole scene in Engine.Build from a BattleScene prefab. It wires UIElementController
 * to the two buttons, their icons, an instantiated character and a pet, then runs 0.2 s before
 * handing it over. Each test clicks through UICamera.Notify and advances time with
 * BattleScene.Run, asserting at chosen times before and after the animation and delay timings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Flying and life size on the battle screen: the fly and life-size buttons (UIElementController) drive the
// character's FlightController and LifeSize, as the game's scripts compute it.
public class FlightTests : EngineTest
{
    /// <summary>
    /// A single static clip, so Heard can recognise the wing sound by reference.
    /// </summary>
    static readonly AudioClip wings = AudioClip.Create("wings", 44100, 1, 44100, false);
    /// <summary>
    /// Kept static so tests can check which animator controller the character holds before and
    /// after flight.
    /// </summary>
    static RuntimeAnimatorController ground;
    static AnimatorOverrideController flight;

    static UIButton Button(Transform parent, string name, UIElementController target, string method)
    {
        UIButton b = BattleScene.Child<BoxCollider>(parent, name, Vector3.zero).gameObject.AddComponent<UIButton>();
        b.onClick.Add(new EventDelegate(target, method));
        return b;
    }

    // The battle screen's scene: camera, joystick, the fly and life-size buttons with their icons, a winged pony
    // (flight controller, fly sounds, life size, agent) and a pet; onMarker: a marker that the pony places itself on.
    static UIElementController Screen(bool canFly, bool onMarker = false)
    {
        UIElementController ui = null;
        Engine.Build(() =>
        {
            // With a marker present, the character is expected to stand on it at y 0.01.
            if (onMarker) new GameObject("ImageTarget").AddComponent<Vuforia.TrackableBehaviour>().gameObject.AddComponent<TrackableEventHandler>();
            GameObject prefab = BattleScene.Prefab<CharacterBrain, CharacterCustomize>("Pony", 4f, 3f, 9f, true);
            // Gravity is off, so the height comes only from the flight code's easing.
            prefab.GetComponent<Rigidbody>().useGravity = false;
            // canFly decides whether the fly button is shown.
            prefab.GetComponent<CharacterCustomize>().param.canFly = canFly;
            ClipAudio flap = ScriptableObject.CreateInstance<ClipAudio>();
            flap.clipName = "roar";
            flap.audioClip = wings;
            flap.audioSet = new AudioSet();
            ClipsLibrary fly = ScriptableObject.CreateInstance<ClipsLibrary>();
            // The "roar" entry carries the wing clip, which the fly sound library plays while
            // airborne.
            fly.clipsList = new List<ClipAudio> { Engine.Asset(flap) };
            fly.playlistList = new List<AudioPlaylist>();
            prefab.GetComponent<CharacterBehaviour>().flySounds = Engine.Asset(fly);
            prefab.GetComponent<Animator>().runtimeAnimatorController = ground = new RuntimeAnimatorController();
            // The flight controller wraps the ground controller. After landing, the animator holds
            // an override whose base is ground again.
            prefab.AddComponent<FlightController>().flightAnimatorController = flight = new AnimatorOverrideController { runtimeAnimatorController = ground };
            prefab.AddComponent<LifeSize>().animationTime = 2f;
            // Stopping distance 0.5 at scale 1 is the base that life size scales: 5 at scale 10.
            prefab.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;

            new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0f, 6f, -6f);
            Transform root = new GameObject("UI Root") { layer = LayerMask.NameToLayer("GUI") }.transform;
            root.gameObject.AddComponent<Camera>();
            root.gameObject.AddComponent<UICamera>();
            InputController input = root.gameObject.AddComponent<InputController>();
            input.joystick = BattleScene.Child<NGUIJoystick>(root, "Joystick", Vector3.zero);
            input.buttons = new List<UIButtonConfig>();
            ui = root.gameObject.AddComponent<UIElementController>();
            ui.flyButton = Button(root, "Fly", ui, "FlyButton");
            ui.lifeSizeButton = Button(root, "LifeSize", ui, "LifeSizeButton");
            ui.flyIcon = BattleScene.Child<UISprite>(ui.flyButton.transform, "FlyIcon", Vector3.zero).gameObject;
            ui.landIcon = BattleScene.Child<UISprite>(ui.flyButton.transform, "LandIcon", Vector3.zero).gameObject;
            ui.plusIcon = BattleScene.Child<UISprite>(ui.lifeSizeButton.transform, "PlusIcon", Vector3.zero).gameObject;
            ui.minusIcon = BattleScene.Child<UISprite>(ui.lifeSizeButton.transform, "MinusIcon", Vector3.zero).gameObject;
            // The character is instantiated at the origin from the configured prefab, so it keeps
            // every component set above.
            ui.character = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            ui.pet = new GameObject("Pet");
            // The pet gets a LifeSize too. Growing the character hides the pet and shrinking shows
            // it again.
            ui.pet.AddComponent<LifeSize>();
        });
        // The 0.2 s run lets Start and the marker placement happen before any click.
        BattleScene.Run(0.2f);
        return ui;
    }

    /// <summary>
    /// True only if some AudioSource is playing exactly this clip object.
    /// </summary>
    static bool Heard(AudioClip clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip == clip);

    [Fact]
    public void FlyButtonTakesOffRisesAndLands()
    {
        UIElementController ui = Screen(true, true);
        Transform pony = ui.character.transform;
        Assert.Equal(0.01f, pony.position.y); // on the marker
        Animator animator = pony.GetComponent<Animator>();
        NGUIJoystick stick = Object.FindObjectOfType<NGUIJoystick>();

        UICamera.Notify(ui.flyButton.gameObject, "OnClick", null);
        Assert.Equal(HashID.StateBeginFly, BattleScene.State(pony));
        Assert.False(ui.flyButton.isEnabled); // locked while taking off
        Assert.False(ui.lifeSizeButton.isEnabled);
        Assert.True(ui.landIcon.activeSelf);
        Assert.False(ui.flyIcon.activeSelf);
        BattleScene.Run(0.1f);
        Assert.Same(flight, animator.runtimeAnimatorController); // after the 0.05 s transition
        Assert.Equal(0.01f, pony.position.y); // rising waits risingDelay (1 s)
        stick.position = new Vector2(0f, 1f);
        BattleScene.Run(1.5f);
        Assert.True(Heard(wings)); // wing beats: the fly sounds took over
        Assert.True(ui.flyButton.isEnabled);
        Assert.False(ui.lifeSizeButton.isEnabled); // no resizing in the air
        // About 1.6 s after the click, 1 s of it rising delay, the height is partway to 2.
        Assert.InRange(pony.position.y, 1.5f, 1.9f); // easing toward flyingHeight 2
        BattleScene.Run(1.5f);
        // The precision argument rounds both values to 2 decimals before comparing.
        Assert.Equal(2f, pony.position.y, 2);

        UICamera.Notify(ui.flyButton.gameObject, "OnClick", null);
        Assert.Equal(HashID.StateEndFly, BattleScene.State(pony));
        Assert.False(ui.flyButton.isEnabled);
        // 1.4 s after the land click the life-size button is still locked. By 1.6 s it is enabled
        // again.
        BattleScene.Run(1.4f);
        Assert.False(ui.lifeSizeButton.isEnabled);
        Assert.Same(ground, ((AnimatorOverrideController)animator.runtimeAnimatorController).runtimeAnimatorController);
        Assert.False(Heard(wings));
        BattleScene.Run(0.2f);
        Assert.True(ui.flyButton.isEnabled);
        Assert.True(ui.lifeSizeButton.isEnabled); // offered again once landed
        Assert.True(ui.flyIcon.activeSelf);
        BattleScene.Run(2f);
        Assert.Equal(0.01f, pony.position.y, 3); // back at its start height
    }

    [Fact]
    public void LifeSizeButtonGrowsTheCharacterAndShrinksItBack()
    {
        UIElementController ui = Screen(true);
        CharacterBehaviour body = ui.character.GetComponent<CharacterBehaviour>();
        NavMeshAgent agent = ui.character.GetComponent<NavMeshAgent>();

        UICamera.Notify(ui.lifeSizeButton.gameObject, "OnClick", null);
        Assert.False(ui.pet.activeSelf);
        Assert.False(ui.flyButton.isEnabled);
        Assert.False(ui.lifeSizeButton.isEnabled);
        BattleScene.Run(1f);
        // The scale, footstep factor and stopping distance all follow one value: at scale 5.5 the
        // footstep factor is 5.5 / 10 = 0.55 and the stopping distance is 0.5 * 5.5 = 2.75.
        Assert.Equal(5.5f, body.transform.localScale.x, 2); // 1 to 10 over animationTime 2 s
        Assert.Equal(0.55f, body.footStepScaleFactor, 2);
        Assert.Equal(2.75f, agent.stoppingDistance, 2);
        Assert.False(ui.lifeSizeButton.isEnabled);
        BattleScene.Run(1.1f);
        Assert.Equal(Vector3.one * 10f, body.transform.localScale);
        Assert.Equal(1f, body.footStepScaleFactor, 4);
        Assert.Equal(5f, agent.stoppingDistance, 4);
        Assert.True(ui.lifeSizeButton.isEnabled); // PlusAnimEnded
        Assert.True(ui.minusIcon.activeSelf);
        Assert.False(ui.plusIcon.activeSelf);
        Assert.False(ui.flyButton.isEnabled); // no flying while big

        UICamera.Notify(ui.lifeSizeButton.gameObject, "OnClick", null);
        Assert.True(ui.pet.activeSelf);
        BattleScene.Run(2.1f);
        Assert.Equal(Vector3.one, body.transform.localScale);
        // Back at scale 1 the factor is 1 / 10 = 0.1 and the stopping distance returns to 0.5.
        Assert.Equal(0.1f, body.footStepScaleFactor, 4);
        Assert.Equal(0.5f, agent.stoppingDistance, 4);
        Assert.True(ui.flyButton.isEnabled); // MinusAnimEnded
        Assert.True(ui.lifeSizeButton.isEnabled);
        Assert.True(ui.plusIcon.activeSelf);
    }

    [Fact]
    public void ACharacterThatCannotFlyHasNoFlyButton()
    {
        UIElementController ui = Screen(false);
        Assert.False(ui.flyButton.gameObject.activeSelf);
        ui.character.GetComponent<AbstractCharacter>().param.canFly = true; // given wings, as a loaded save does
        // SetCharacter reads canFly again and shows the fly button now that it is true.
        ui.SetCharacter(ui.character, true);
        Assert.True(ui.flyButton.gameObject.activeSelf);
    }
}
