/*
 * Plays the drone scenes end to end. Each test builds its objects inside Engine.Build, advances
 * time with Engine.Frame or Engine.Run, and drives the game only through button clicks and
 * joystick positions. It then asserts on which objects are active, tween directions, label text
 * and PlayerPrefs. The static helpers build what the scene file would hold: Add makes an object
 * with a component, Fill sets public fields by name, and Drone assembles camera, floor, base and a
 * drone with its models and sticks. Tests first set the shared values they depend on, such as the
 * stored drone index or the Spawner and Timer flags.
 */
using System;
using System.Linq;
using System.Threading;
using AnimationOrTween;
using UnityEngine;
using Vuforia;
using Xunit;

// The drones game: the stored drone flown by its buttons and joysticks, a target shot against the clock and the
// landing on its base that shows the record; the AR round of DroneMenu with Spawner and Timer; followers and blinkers.
public class DroneTests : EngineTest
{
    static readonly Vector3 ColliderSize = new Vector3(0.6016151f, 0.5175232f, 0.5308604f); // set by Start for drones 0-2

    /// <summary>
    /// Parents the new object before setting localPosition, so the position is relative to parent,
    /// or world when parent is null. GetComponent comes first because T can be Transform, which
    /// every GameObject already has and AddComponent cannot add twice.
    /// </summary>
    static T Add<T>(string name, Vector3 at = default, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = at;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // Fills serialized fields by name, as the scene file does, with what make gives for each name.
    static void Fill(object script, Func<string, object> make, params string[] fields)
    {
        // GetField(string) finds public fields only, and each name must match the field exactly as
        // the game spells it, for example rigthJoystick. Any other name returns null and the
        // SetValue call throws.
        foreach (string f in fields) script.GetType().GetField(f).SetValue(script, make(f));
    }

    /// <summary>
    /// Has the shape Fill's make expects, so GameObject fields get an empty object named after the
    /// field.
    /// </summary>
    static object Go(string name) => new GameObject(name);

    static T Tween<T>(string name) where T : UITweener
    {
        T tween = Add<T>(name);
        // Disabled at once so the tween does not run on its own. The tests only read its direction
        // after the game has acted on it.
        tween.enabled = false;
        return tween;
    }

    // A UI button (far above the flying area) whose click runs the given methods.
    static GameObject Button(string name, params (MonoBehaviour target, string method)[] calls)
    {
        UIButton button = Add<UIButton>(name, new Vector3(0f, 1000f, 0f));
        // NGUI buttons take clicks through a collider. The landing test also reads this collider's
        // enabled flag.
        button.gameObject.AddComponent<BoxCollider>();
        // Each (target, method) pair becomes an EventDelegate bound by method name. A button with
        // several pairs, such as Play or Back, calls them in the order given.
        foreach (var c in calls) button.onClick.Add(new EventDelegate(c.target, c.method));
        return button.gameObject;
    }

    /// <summary>
    /// Sends OnClick straight to the object without any raycast. The handlers run before the call
    /// returns, so the next assertion already sees their effects.
    /// </summary>
    static void Click(GameObject button) => UICamera.Notify(button, "OnClick", null);

    static AudioSource Sound(GameObject go, bool loop)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // 441000 samples at 44100 Hz makes a ten-second mono clip, so isPlaying stays true through
        // the checks that follow a start.
        source.clip = AudioClip.Create("sound", 441000, 1, 44100, false);
        source.loop = loop;
        return source;
    }

    // The three drone models of a drone object, hidden, each with a rotor tagged "helix".
    static GameObject[] Models(Transform parent) => Enumerable.Range(0, 3).Select(i =>
    {
        Transform model = Add<Transform>("Model" + i, default, parent);
        Add<Transform>("Rotor", default, model).tag = "helix";
        // Starting hidden lets the tests see which single model Start activates. The rotor of a
        // hidden model is expected to stay unrotated.
        model.gameObject.SetActive(false);
        return model.gameObject;
    }).ToArray();

    // Camera, floor and a drone (rigidbody, box, the given script) resting on its base; returns the script.
    static T Drone<T>(Vector3 camera, Quaternion look) where T : MonoBehaviour
    {
        Camera cam = Add<Camera>("Camera", camera);
        cam.tag = "MainCamera";
        cam.transform.rotation = look;
        // A 200 x 1 x 200 slab centred at y -0.5, so its top is y 0 under the base.
        Add<BoxCollider>("Floor", new Vector3(0f, -0.5f, 0f)).size = new Vector3(200f, 1f, 200f);
        Transform basement = Add<Transform>("Base", new Vector3(0f, 0.26f, 0f));
        // The drone starts exactly on the base at y 0.26. The landing checks expect it back within
        // one unit of the base.
        Rigidbody go = Add<Rigidbody>("Drone", basement.position);
        go.gameObject.AddComponent<BoxCollider>();
        T drone = go.gameObject.AddComponent<T>();
        // Each stick field gets its own NGUIJoystick. The tests steer by writing the stick's
        // position.
        Fill(drone, f => Add<NGUIJoystick>(f), "leftJoystick", "rigthJoystick");
        // The drone field gets the three models, body gets a child transform whose z rotation
        // shows banking, and every other name (here basement) gets the base.
        Fill(drone, f => f == "drone" ? Models(go.transform) : f == "body" ? Add<Transform>("Body", default, go.transform)
            : (object)basement, "drone", "body", "basement");
        Fill(drone, f => 10f, "elevationSpeed", "movementSpeed");
        Fill(drone, f => 2f, "rotationSpeed", "helixAngularSpeed");
        return drone;
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // seconds * 60 caps the frame count, so 3 s allows 180 frames. The result is done() after
        // the loop, so false means the condition never held within the cap.
        for (int i = 0; i < seconds * 60f && !done(); i++) Engine.Frame();
        return done();
    }

    [Fact]
    public void HelicopterRoundShootsFliesByTheCameraAndLandsShowingTheRecord()
    {
        HelicopterController heli = null;
        droneEnabler view = null;
        timeController game = null;
        targetSpawner spawner = null;
        shootController gun = null;
        GameObject takeOff = null, land = null, shoot = null;
        // Stored index 1 selects the middle model for both the controller and the droneEnabler, as
        // the asserts after the first frame check.
        PlayerPrefs.SetInt("drone", 1);
        Engine.Build(() =>
        {
            // The camera looks along +x; the stored drone is also shown by a droneEnabler.
            heli = Drone<HelicopterController>(new Vector3(-5f, 3f, 0f), Quaternion.Euler(30f, 90f, 0f));
            heli.haroldSound = Sound(heli.gameObject, true);
            heli.landSound = Sound(heli.gameObject, false);
            heli.closeButton = Tween<TweenAlpha>("CloseButton");
            // Placed far from the flight path so its collider never meets the drone. Only its size
            // and models are checked.
            view = Add<BoxCollider>("DroneView", new Vector3(50f, 0.5f, 50f)).gameObject.AddComponent<droneEnabler>();
            view.drone = Models(view.transform);

            // A child 0.6 ahead of the drone's centre, so the gun moves and turns with the drone.
            gun = Add<shootController>("Gun", new Vector3(0f, 0f, 0.6f), heli.transform);
            gun.projectile = Add<Rigidbody>("Bullet");
            gun.projectile.tag = "Projectile";
            // Without gravity the shot flies straight, so aiming level at the target is enough to
            // hit it.
            gun.projectile.useGravity = false;
            gun.projectile.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
            gun.projectile.gameObject.AddComponent<destroyTarget>();
            Engine.Asset(gun.projectile.gameObject);
            BoxCollider cube = Add<BoxCollider>("Cube");
            // A trigger, so the bullet enters it and the contact is reported instead of the bullet
            // bouncing off.
            cube.isTrigger = true;
            cube.tag = "target";
            cube.gameObject.AddComponent<destroyProjectile>();
            Add<Transform>("Explosion", default, cube.transform).gameObject.SetActive(false);

            spawner = Add<targetSpawner>("gameController");
            heli.gameController = spawner.gameObject;
            spawner.marker = new GameObject("Marker");
            spawner.target = Engine.Asset(cube.gameObject);
            spawner.min = 3f;
            spawner.max = 6f;
            game = spawner.gameObject.AddComponent<timeController>();
            // A two-second round: the label reads "2" after the first frame, and the clock loop
            // below waits for "0".
            game.timeLimit = 2;
            game.drone = heli.gameObject;
            // Each named field gets a disabled TweenAlpha named after it.
            Fill(game, Tween<TweenAlpha>, "playButton", "resetButton", "homeButton", "freeFlightButton", "record");
            Fill(game, Go, "OnBoardCamera", "MapCamera");
            Fill(game, f => Add<UILabel>(f), "timeLabel", "recordLabel");
            game.droneIcon = Add<UISprite>("DroneIcon");
            game.controls = Tween<TweenPosition>("Controls");
            // The chained assignments keep local handles for buttons that are clicked again later.
            heli.takeOffButton = takeOff = Button("TakeOff", (heli, "ToggleEngine"));
            heli.landButton = land = Button("Land", (heli, "BackToBase"));
            game.shotButton = shoot = Button("Shoot", (gun, "shootBullet"));
            game.cameraButton = Button("CameraButton");
        });
        // The first frame runs Start, which sets the collider sizes, shows model 1 and names the
        // icon sprite after the index.
        Engine.Frame();
        Assert.True(heli.GetComponent<BoxCollider>().size == ColliderSize && view.GetComponent<BoxCollider>().size == ColliderSize);
        Assert.True(heli.drone[1].activeSelf && view.drone[1].activeSelf);
        Assert.False(heli.drone[0].activeSelf || heli.drone[2].activeSelf || view.drone[0].activeSelf);
        Assert.Equal("droneIcon_1", game.droneIcon.spriteName);
        // setGame shows both cameras and the shoot button and hides the camera button. Free flight
        // below does the opposite.
        Click(Button("Game", (game, "setGame")));
        Assert.True(game.OnBoardCamera.activeSelf && game.MapCamera.activeSelf && shoot.activeSelf);
        Assert.False(game.cameraButton.activeSelf);

        // The delegates run in the order added, so the target exists before StartGame begins the
        // round.
        Click(Button("Play", (spawner, "CreateTarget"), (game, "StartGame")));
        GameObject first = GameObject.FindGameObjectWithTag("target");
        Assert.Same(spawner.marker.transform, first.transform.parent);
        // Reading with default -1 proves the key was written with 0 and is not merely absent.
        Assert.True(PlayerPrefs.GetInt("record", -1) == 0 && game.record.direction == Direction.Reverse);
        Engine.Frame();
        Assert.Equal("2", game.timeLabel.text);

        // Aimed level at the target (which removes projectiles that hit it), the shot leaves on the next frame.
        gun.transform.LookAt(new Vector3(first.transform.position.x, gun.transform.position.y, first.transform.position.z));
        Click(shoot);
        Assert.Null(GameObject.Find("Bullet(Clone)"));
        Engine.Frame();
        Rigidbody shot = GameObject.Find("Bullet(Clone)").GetComponent<Rigidbody>();
        // The shot leaves at 50 units per second along the gun's forward. The 0.01 tolerance
        // absorbs float error.
        Assert.True(Vector3.Distance(gun.transform.forward * 50f, shot.velocity) < 0.01f);
        // In 0.3 s a 50 unit/s shot covers 15 units.
        Engine.Run(0.3f);
        GameObject second = GameObject.FindGameObjectWithTag("target");
        // Comparing destroyed objects with null relies on Unity's overloaded ==, which is true
        // once an object is destroyed. A hit removes both target and bullet and spawns a new
        // target on the marker.
        Assert.True(first == null && shot == null && second.transform.parent == spawner.marker.transform);
        Assert.Same(heli.transform, GameObject.Find("Explosion").transform.parent);
        // The hit raised the stored record from 0 to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("record"));

        Click(takeOff);
        // Take-off hides its own button, shows Land, starts the looping hover sound and reverses
        // the close button's tween.
        Assert.True(!takeOff.activeSelf && land.activeSelf && heli.haroldSound.isPlaying);
        Assert.Equal(Direction.Reverse, heli.closeButton.direction);
        Engine.Run(0.5f);
        Assert.True(heli.transform.position.y > 0.4f); // the kick lifted it off its base (0.26)

        // "Up" on the right stick is the camera's forward on the ground (+x): the drone banks while it turns there.
        heli.rigthJoystick.position = new Vector2(0f, 1f);
        Engine.Run(0.25f);
        // DeltaAngle maps the 0..360 euler z into -180..180, so a bank stored as 350 reads as -10
        // and falls in the -30..-3 range.
        Assert.InRange(Mathf.DeltaAngle(0f, heli.body.localEulerAngles.z), -30f, -3f);
        Engine.Run(1.5f);
        heli.rigthJoystick.position = Vector2.zero;
        // forward.x > 0.9 means the heading is within about 26 degrees of +x.
        Assert.True(heli.transform.position.x > 1f && heli.transform.forward.x > 0.9f);
        // Only the active model's rotor has been spun away from identity.
        Assert.True(Quaternion.Angle(heli.drone[1].transform.GetChild(0).localRotation, Quaternion.identity) > 1f);
        Assert.Equal(Quaternion.identity, heli.drone[0].transform.GetChild(0).localRotation); // hidden: no rotor found

        // The clock (a real stopwatch) reaches zero: the target goes, the drone returns and lands, the record shows.
        for (int i = 0; i < 100 && game.timeLabel.text != "0"; i++)
        {
            Thread.Sleep(50);
            Engine.Frame();
        }
        Assert.True(second == null && game.controls.direction == Direction.Reverse);
        // Landing is detected by the take-off button reappearing, within 180 frames.
        Assert.True(RunUntil(() => takeOff.activeSelf, 3f));
        Assert.True(heli.distance < 1f && heli.landSound.isPlaying);
        Assert.False(land.activeSelf || heli.haroldSound.isPlaying);
        Assert.True(game.recordLabel.text == "1" && game.record.direction == Direction.Forward);
        // After the round the record key is deleted and targetCount is -1. The shown 1 comes from
        // the label, not PlayerPrefs.
        Assert.True(!PlayerPrefs.HasKey("record") && spawner.targetCount == -1 && game.playButton.direction == Direction.Reverse);
        Assert.False(game.OnBoardCamera.activeSelf || game.MapCamera.activeSelf);

        // Free flight: no shooting, no clock; closing brings the drone home.
        Click(Button("FreeFlight", (game, "setFreeFlight")));
        // Free flight hides the shoot button and the clock label and shows the camera button.
        Assert.False(shoot.activeSelf || game.timeLabel.enabled || !game.cameraButton.activeSelf);
        Click(takeOff);
        heli.rigthJoystick.position = new Vector2(0f, 1f);
        Engine.Run(1f);
        Assert.True(heli.distance > 1f);
        heli.rigthJoystick.position = Vector2.zero;
        // OnClose sends the drone home, which the next check sees as landed within three seconds.
        Click(Button("Close", (game, "OnClose")));
        Assert.True(RunUntil(() => takeOff.activeSelf, 3f));
        Assert.True(heli.distance < 1f);
    }

    [Fact]
    public void DroneControllerReturnsAndLandsOnItsBase()
    {
        DroneController drone = null;
        Engine.Build(() =>
        {
            // The camera sits five units behind the origin looking along +z.
            drone = Drone<DroneController>(new Vector3(0f, 1f, -5f), Quaternion.identity);
            drone.droneSound = Sound(drone.gameObject, true);
            drone.takeOffButton = Button("TakeOff", (drone, "ToggleEngine"));
            drone.landButton = Button("Land", (drone, "BackToBase"));
            drone.controller = Tween<TweenPosition>("Controller");
            drone.playButton = Tween<TweenAlpha>("PlayButton");
        });
        Engine.Frame();
        Click(drone.takeOffButton); // straight up from the base and back down
        // Left stick up lifts the drone vertically.
        drone.leftJoystick.position = Vector2.up;
        Engine.Run(1f);
        drone.leftJoystick.position = Vector2.zero;
        Assert.True(drone.distance > 1f);
        Click(drone.landButton);
        Assert.True(RunUntil(() => drone.takeOffButton.activeSelf, 3f));

        Click(drone.takeOffButton);
        // Both sticks pushed diagonally at once, so the return must undo movement on every axis.
        drone.leftJoystick.position = drone.rigthJoystick.position = new Vector2(1f, 1f);
        Engine.Run(1f);
        drone.leftJoystick.position = drone.rigthJoystick.position = Vector2.zero;
        Assert.True(drone.distance > 1f);

        Click(drone.landButton);
        // While returning, the land button's collider is off, so further clicks cannot reach it.
        // The collider is on again after landing.
        Assert.False(drone.landButton.GetComponent<Collider>().enabled);
        Assert.True(RunUntil(() => drone.takeOffButton.activeSelf, 3f));
        // Landing also writes "LANDED" to the log that Engine.Logs collects.
        Assert.True(drone.distance < 1f && Engine.Logs.Contains("LANDED"));
        Assert.False(drone.landButton.activeSelf || drone.droneSound.isPlaying);
        // After landing, gravity is back on and the controller and play tweens are reversed.
        Assert.True(drone.landButton.GetComponent<Collider>().enabled && drone.GetComponent<Rigidbody>().useGravity);
        Assert.True(drone.controller.direction == Direction.Reverse && drone.playButton.direction == Direction.Reverse);
    }

    [Fact]
    public void DroneMenuRoundCountsDownWhileTheMarkerIsFound()
    {
        // These are static fields that outlive a test, so they are cleared before building.
        Spawner.startTimer = Timer.timeFinished = false;
        DroneMenu menu = null;
        Timer timer = null;
        TrackableBehaviour marker = null;
        NGUIJoystick stick = null;
        GameObject pick2 = null, start = null, back = null;
        Engine.Build(() =>
        {
            marker = Add<TrackableBehaviour>("DronesMarker", new Vector3(1f, 0f, 2f));
            marker.gameObject.AddComponent<CustomTrackableEventHandler>();
            menu = Add<DroneMenu>("Menu");
            menu.menuButtons = new GameObject("MenuButtons");
            for (int i = 1; i <= 3; i++)
            {
                // Drones stand at x -1, 0 and 1 under the marker, so they move with it.
                Transform d = Add<Transform>("Drone" + i, new Vector3(i - 2, 0.3f, 0f), marker.transform);
                Add<Transform>("Camera" + i, default, d).localRotation = Quaternion.Euler(90f, 0f, 0f);
                // Names ending in "Camera" get the drone's camera child, the droneN name gets the
                // drone itself, and the rest get new objects. The camera check comes first,
                // because "drone2Camera" also starts with "drone2".
                Fill(menu, f => f.EndsWith("Camera") ? d.GetChild(0).gameObject : f == "drone" + i ? d.gameObject : new GameObject(f),
                    "drone" + i, "drone" + i + "Camera", "gameButtons" + i, "basement" + i, "landingZone" + i);
            }

            CameraController turn = Add<CameraController>("CameraControl");
            turn.controller = stick = Add<NGUIJoystick>("CameraStick");
            turn.CameraRotator = menu.drone2Camera;
            turn.limitRight = 0.3f;
            turn.limitLeft = -0.3f;
            turn.rotationSpeed = 5f;

            // No gravity, so the drone stays where the test moves it.
            menu.drone2.AddComponent<Rigidbody>().useGravity = false;
            menu.drone2.AddComponent<BoxCollider>();
            Spawner spawn = menu.drone2.AddComponent<Spawner>();
            spawn.tagName = "target";
            spawn.destroy = Sound(menu.drone2, false);
            // Ranges are 5 to 7 on x and z and exactly 1 on y.
            Fill(spawn, f => f.StartsWith("min") ? 5f : 7f, "minRangeX", "minRangeZ", "maxRangeX", "maxRangeZ");
            Fill(spawn, f => 1f, "minRangeY", "maxRangeY");
            BoxCollider cube = Add<BoxCollider>("Cube");
            cube.isTrigger = true;
            cube.tag = "target";
            spawn.target = Engine.Asset(cube.gameObject);

            timer = Add<Timer>("Timer");
            Fill(timer, f => Add<UILabel>(f), "time1Label", "time2Label", "time3Label");
            timer.gameOver = new GameObject("GameOver");
            pick2 = Button("Drone2", (menu, "Drone2Selected"));
            start = Button("Start", (spawn, "LoadGame"));
            back = Button("Back", (timer, "BackPressed"), (menu, "SelectionMenu"));
        });
        Engine.Frame();
        // Set after the first frame, so the round starts with the marker lost.
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Vector3 home = menu.drone2.transform.localPosition;
        Quaternion look = menu.drone2Camera.transform.localRotation;

        Click(pick2);
        Assert.True(menu.drone2.activeSelf && menu.gameButtons2.activeSelf && menu.basement2.activeSelf && menu.landingZone2.activeSelf);
        Assert.False(menu.menuButtons.activeSelf || menu.drone1.activeSelf || menu.drone3.activeSelf || menu.gameButtons1.activeSelf);

        // The camera turns with the stick only up to its limits.
        stick.position = new Vector2(-1f, 0f);
        Engine.Run(1f);
        // Checks the quaternion's z component, not an angle, against the 0.3 limit. The upper
        // bound 0.35 allows a small overshoot.
        Assert.InRange(menu.drone2Camera.transform.localRotation.z, 0.3f, 0.35f);
        stick.position = Vector2.zero;

        Click(start);
        GameObject cube1 = GameObject.Find("Cube(Clone)");
        Assert.Same(marker.transform, cube1.transform.parent);
        // The first target goes to a fixed point. The random ranges show only in the next target's
        // x.
        Assert.Equal(new Vector3(4f, 1.5f, -10f), cube1.transform.position);
        Engine.Run(0.5f);
        Assert.Equal("60.00", timer.time1Label.text); // the marker is not found: the clock waits
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Engine.Run(1f);
        // One tracked second takes the clock from 60 to about 59.
        Assert.InRange(float.Parse(timer.time2Label.text), 58.9f, 59.1f);

        // The drone flies into the target: it goes with a sound and a new one appears on the marker.
        menu.drone2.transform.position = cube1.transform.position;
        Engine.Run(0.1f);
        GameObject cube2 = GameObject.Find("Cube(Clone)");
        Assert.True(cube1 == null && menu.drone2.GetComponent<AudioSource>().isPlaying && cube2.transform.parent == marker.transform);
        Assert.InRange(cube2.transform.position.x, 5f, 7f);

        // Sixty more seconds run the clock down to zero, which ends the round and removes the
        // current target.
        Engine.Run(60f, 0.1f);
        Assert.True(Timer.timeFinished && timer.gameOver.activeSelf && cube2 == null);
        Assert.Equal("0.00", timer.time3Label.text);

        // Back to the menu: poses restored, flags cleared, the clock back at 60 and stopped.
        Click(back);
        Assert.False(!menu.menuButtons.activeSelf || menu.drone2.activeSelf || menu.gameButtons2.activeSelf || menu.landingZone2.activeSelf);
        Assert.True(menu.drone2.transform.localPosition == home && menu.drone2Camera.transform.localRotation == look);
        Assert.False(Spawner.startTimer || Timer.timeFinished);
        Engine.Run(0.5f);
        // Half a second after Back the clock still reads 60, so it stays stopped.
        Assert.True(Timer.time == 60f && !timer.gameOver.activeSelf);
    }

    [Fact]
    public void FollowersLasersAndLightsKeepTime()
    {
        Transform drone = null, zone = null, shadow = null;
        LaserActive lasers = null;
        lightSwitch lights = null;
        Engine.Build(() =>
        {
            drone = Add<Transform>("Drone", new Vector3(2f, 1f, 3f));
            // The zone keeps its own height of 0.01 and copies only the drone's x and z.
            zone = Add<LandingZone>("LandingZone", new Vector3(0f, 0.01f, 0f)).transform;
            zone.GetComponent<LandingZone>().helicopter = drone;
            shadow = Add<ShadowFollower>("Shadow").transform;
            shadow.GetComponent<ShadowFollower>().droneController = drone.gameObject;
            lasers = drone.gameObject.AddComponent<LaserActive>();
            Fill(lasers, Go, "lazer1", "lazer2", "lazer3");
            lights = drone.gameObject.AddComponent<lightSwitch>();
            // Materials with a null shader only hold the textures that the blinker swaps.
            Fill(lights, f => new Material((Shader)null), "GreenLight", "RedLight");
            Fill(lights, f => new Texture2D(1, 1), "Red", "DarkRed", "Green", "DarkGreen");
        });
        // Built after Engine.Build, as plain buttons whose clicks call the laser methods.
        GameObject one = Button("Laser1", (lasers, "PressedOne")), two = Button("Laser2", (lasers, "PressedTwo"));
        Assert.False(lasers.lazer1.activeSelf || lasers.lazer2.activeSelf || lasers.lazer3.activeSelf);
        Engine.Frame();
        // The zone stays at y 0.01 and the shadow at y 0.004, while both take the drone's x and z
        // on every frame.
        Assert.Equal(new Vector3(2f, 0.01f, 3f), zone.position);
        Assert.Equal(new Vector3(2f, 0.004f, 3f), shadow.position);
        // At the start the green light shows Green and the red light DarkRed.
        Assert.True(lights.GreenLight.mainTexture == lights.Green && lights.RedLight.mainTexture == lights.DarkRed);
        drone.position = new Vector3(-1f, 4f, 5f);
        Engine.Frame();
        Assert.Equal(new Vector3(-1f, 0.01f, 5f), zone.position);
        Assert.Equal(new Vector3(-1f, 0.004f, 5f), shadow.position);

        Click(one);
        Assert.True(lasers.lazer1.activeSelf);
        Engine.Run(0.25f);
        Click(two);
        Engine.Run(0.3f);
        // 0.55 s in, the second laser has replaced the first, and the green light has gone dark
        // while the red one is lit.
        Assert.True(!lasers.lazer1.activeSelf && lasers.lazer2.activeSelf && lights.GreenLight.mainTexture == lights.DarkGreen);
        Assert.Same(lights.Red, lights.RedLight.mainTexture);
        Engine.Run(0.25f);
        // The second laser was on at 0.3 s after its press and is off by 0.55 s.
        Assert.False(lasers.lazer2.activeSelf);
        Engine.Run(0.2f);
        Assert.Same(lights.Green, lights.GreenLight.mainTexture); // the next blink
    }
}
