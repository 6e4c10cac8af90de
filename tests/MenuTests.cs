/*
 * Exercises the menu scripts through clicks sent with UICamera.Notify. Helpers build buttons whose
 * UIButton onClick list holds a callback, a tagged fader, atlases, sprites and centred scroll
 * lists. Each test then advances engine time with Engine.Run or Engine.Frame. After that it checks
 * loaded scene names, PlayerPrefs, EtceteraAndroid's recorded alert and dialog fields, and
 * transforms. Scenes given to Engine.Scene run their callback again on each load, which is why
 * references captured inside them point at the newest objects. ClickAndFade is the shared check
 * that a click waits out the fade before the scene changes.
 */
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

// Menus and scene navigation: buttons fade the screen out and load scenes, pick the game mode,
// save the marker page; list items scale and ping by their distance from the centre.
public class MenuTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance per test, so this clears EtceteraAndroid's recorded alert, dialog
    /// and web view fields before every test and no test reads another's leftovers.
    /// </summary>
    public MenuTests()
    {
        EtceteraAndroid.HostReset();
    }

    /// <summary>
    /// Returns a GameObject with a collider and a UIButton whose onClick list holds the callback,
    /// so notifying it with "OnClick" runs that callback.
    /// </summary>
    static GameObject Button(string name, EventDelegate.Callback onClick)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
        return go;
    }

    // The scene's black cover (tagged "fader"): it clears over a second as the scene opens; played
    // back it covers the screen again.
    static void Fader()
    {
        GameObject go = new GameObject("Fader");
        go.tag = "fader";
        go.AddComponent<UIPanel>();
        TweenAlpha fade = go.AddComponent<TweenAlpha>();
        fade.from = 1f;
        fade.to = 0f;
    }

    /// <summary>
    /// An atlas with one empty sprite entry per given name and nothing more; with no names it is
    /// empty.
    /// </summary>
    static UIAtlas Atlas(params string[] sprites)
    {
        UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        foreach (string s in sprites) atlas.spriteList.Add(new UISpriteData { name = s });
        return atlas;
    }

    static UISprite Sprite() { return new GameObject("Sprite").AddComponent<UISprite>(); }

    // Clicks, then the scene stays through the second of fading and changes right after it (the
    // frames stop at the load).
    static void ClickAndFade(GameObject button, string scene)
    {
        string before = Application.loadedLevelName;
        UICamera.Notify(button, "OnClick", null);
        // Half a second in, the fade is still running, so the scene name must not have changed
        // yet.
        Engine.Run(0.5f);
        Assert.Equal(before, Application.loadedLevelName);
        // Frames are then stepped one at a time, at most 36, stopping on the first frame where the
        // scene name differs. The cap ends the wait if no load happens, and the assertion below
        // then reports it.
        for (int i = 0; i < 36 && Application.loadedLevelName == before; i++) Engine.Frame();
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Fact]
    public void MainMenuSavesTheMarkerPageProbesTheNetworkAndFadesIntoAR()
    {
        // The French language is why the play sprite is expected as play_French, while the buy
        // sprite stays on its English name. Each stored text is its own key plus " text", so the
        // alert and dialog assertions show which key was read.
        Engine.SetLanguage(SystemLanguage.French);
        foreach (string key in new[] { "error", "interneterror", "dismiss", "pagesaved", "samplepage", "activity", "savingmarker" })
            PlayerPrefs.SetString(key, key + " text");
        mainMenuController menu = null;
        GameObject ios = null, buy = null, tryIt = null, ar = null;
        Engine.Build(() =>
        {
            Fader();
            // This object is expected to be inactive once the menu has started.
            ios = new GameObject("Scroll View_IOS");
            new GameObject("Scroll View");
            new GameObject("ArrowsPanel");
            menu = new GameObject("Main Menu").AddComponent<mainMenuController>();
            // An 8 by 4 marker texture, which the menu is expected to write to marker.png under
            // persistentDataPath during its first second.
            menu.androidMarker = new Texture2D(8, 4);
            menu.mainAtlas = Atlas("play_French", "trytheapp_English");
            menu.playSprite = Sprite();
            menu.playSpriteiOS = Sprite();
            menu.buyTheBookSprite = Sprite();
            menu.tryTheAppSprite = Sprite();
            menu.tryTheAppSpriteiOS = Sprite();
            buy = Button("BuyTheBook", menu.OnBuy);
            tryIt = Button("TryTheApp", menu.OnTry);
            ar = Button("Play", () => menu.OnAR("ARMenu"));
        });
        // 1.1 seconds covers the fader's one-second clear plus a few frames, by which time the
        // marker file exists.
        Engine.Run(1.1f);
        string marker = Path.Combine(Application.persistentDataPath, "marker.png");
        Assert.True(File.Exists(marker));
        Assert.False(ios.activeSelf);
        Assert.Equal("play_French", menu.playSprite.spriteName);
        Assert.Equal("buythebook_English", menu.buyTheBookSprite.spriteName);

        // The connectivity probe found no network: the stored error texts, no web page.
        UICamera.Notify(buy, "OnClick", null);
        Assert.Equal("error text", EtceteraAndroid.lastAlertTitle);
        Assert.Equal("interneterror text", EtceteraAndroid.lastAlertMessage);
        Assert.Equal(new[] { "dismiss text" }, EtceteraAndroid.lastAlertButtons);
        Assert.Null(EtceteraAndroid.lastWebViewUrl);

        UICamera.Notify(tryIt, "OnClick", null);
        Engine.Frame();
        // One frame after the click, the gallery copy must match marker.png byte for byte. The
        // progress dialog must have been shown with the activity texts and closed again, and the
        // page-saved alert raised.
        Assert.Equal(File.ReadAllBytes(marker), File.ReadAllBytes(Path.Combine(EtceteraAndroid.galleryPath, "MyLittlePony.png")));
        Assert.Equal("activity text", EtceteraAndroid.progressDialogTitle);
        Assert.Equal("savingmarker text", EtceteraAndroid.progressDialogMessage);
        Assert.False(EtceteraAndroid.progressDialogShowing);
        Assert.Equal("pagesaved text", EtceteraAndroid.lastAlertTitle);
        Assert.Equal("samplepage text", EtceteraAndroid.lastAlertMessage);

        // This comes last because the load to ARMenu replaces the scene the other buttons live in.
        ClickAndFade(ar, "ARMenu");
    }

    [Fact]
    public void GameModeButtonsPickTheLevelThePlayButtonLoads()
    {
        GameObject play = null, snap = null, customize = null;
        Engine.Build(() =>
        {
            // The UI root stays across the loads (NoDestroy); the NGUIFader keeps itself.
            GameObject root = new GameObject("UI Root");
            root.AddComponent<NoDestroy>();
            GameObject cam = new GameObject("Camera");
            // The UICamera sits on the GUI layer under the root, so NoDestroy keeps it, like the
            // buttons, through every load below.
            cam.layer = LayerMask.NameToLayer("GUI");
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            cam.transform.parent = root.transform;

            GameObject faderGo = new GameObject("NGUIFader");
            faderGo.AddComponent<UIPanel>();
            GameObject fade = new GameObject("Fade");
            fade.transform.parent = faderGo.transform;
            fade.AddComponent<UISprite>();
            fade.AddComponent<BoxCollider>().enabled = false;
            // Two disabled TweenColor components in groups 99 and 100 form the pair NGUIFader is
            // handed through tweenFade. Their colours are left unset because this test checks only
            // which level loads.
            for (int group = 99; group <= 100; group++)
            {
                TweenColor t = fade.AddComponent<TweenColor>();
                t.tweenGroup = group;
                t.enabled = false;
            }
            faderGo.AddComponent<NGUIFader>().tweenFade = fade;

            play = new GameObject("Play");
            play.AddComponent<LoadLevelOnClickGameMode>();
            snap = new GameObject("Snap");
            snap.AddComponent<SetGameModeOnClick>().gameMode = GameMode.SnapShare;
            customize = new GameObject("Customize");
            customize.AddComponent<SetGameModeOnClick>().gameMode = GameMode.Customize;
            foreach (GameObject b in new[] { play, snap, customize })
            {
                b.AddComponent<BoxCollider>();
                // Parenting the buttons to the kept root lets the same Play, Snap and Customize
                // objects be clicked again after each scene change.
                b.transform.parent = root.transform;
            }
        });
        Engine.Frame();

        // No mode chosen yet: the LAN mode.
        UICamera.Notify(play, "OnClick", null);
        // 1.1 seconds outlasts the one-second fade that comes before the load.
        Engine.Run(1.1f);
        Assert.Equal("2_ServerMenu", Application.loadedLevelName);

        // Customize and then Play shows that the chosen mode changes the level the same Play
        // button loads.
        UICamera.Notify(customize, "OnClick", null);
        UICamera.Notify(play, "OnClick", null);
        Engine.Run(1.1f);
        Assert.Equal("BuilderMenu", Application.loadedLevelName);

        // The mode chosen outlives a load.
        UICamera.Notify(snap, "OnClick", null);
        // A direct load with no fade sits between choosing Snap and pressing Play, so the mode
        // must survive a scene change.
        Application.LoadLevel("1_Menu");
        UICamera.Notify(play, "OnClick", null);
        Engine.Run(1.1f);
        Assert.Equal("5_Snap&Share", Application.loadedLevelName);
    }

    // Loads the scene "Menu": the fader, a T and a button wired to it, and runs its fade-in.
    static GameObject Menu<T>(System.Action<T> setup, System.Func<T, EventDelegate.Callback> click) where T : MonoBehaviour
    {
        GameObject button = null;
        Engine.Scene("Menu", () =>
        {
            Fader();
            T menu = new GameObject("Menu").AddComponent<T>();
            if (setup != null) setup(menu);
            button = Button("Button", click(menu));
        });
        // This dialog is left showing as if by an earlier scene. The assertion after the fade-in
        // expects the loaded menu scene to have closed it.
        EtceteraAndroid.showProgressDialog("left by the last scene", "");
        Application.LoadLevel("Menu");
        // Runs the one-second fade-in to its end before the button is returned.
        Engine.Run(1.1f);
        Assert.False(EtceteraAndroid.progressDialogShowing);
        return button;
    }

    [Fact]
    public void MenusFadeOutThenShowTheDialogAndLoad()
    {
        // The dialog title read back after each load comes from this key.
        PlayerPrefs.SetString("activity", "Loading");
        // The Next scene holds only a hideActivity, which is expected to close the loading dialog
        // on Next's first frame.
        Engine.Scene("Next", () => new GameObject("Activity").AddComponent<hideActivity>());
        ParticleSystem flare = null;
        // The drone menu gets a playing particle system as its flare. The flare must have stopped
        // once the drone menu has loaded Next.
        System.Action<droneSelectionController> drone = m =>
        {
            flare = m.flare = m.gameObject.AddComponent<ParticleSystem>();
            flare.Play();
        };
        // Each menu is paired with whether its load is expected to leave the progress dialog
        // showing. The customization menu is the one that loads without it.
        var menus = new (System.Func<GameObject> open, bool dialog)[]
        {
            (() => Menu<simpleBackController>(null, m => () => m.OnLoadBack("Next")), true),
            (() => Menu<BuilderMenuController>(m => m.textSprite = m.gameObject.AddComponent<UITexture>(), m => () => m.OnLoad("Next")), true),
            (() => Menu<MainMenuCustomizationController>(m => { m.mainAtlas = Atlas(); m.buildSprite = m.walkSprite = Sprite(); },
                m => () => m.OnLoadBack("Next")), false),
            (() => Menu<droneSelectionController>(drone, m => () => m.OnLoad("Next")), true),
        };
        // Each menu must hold its scene through the fade, then load Next. The dialog must match
        // the menu's flag until Next's first frame closes it.
        foreach (var menu in menus)
        {
            ClickAndFade(menu.open(), "Next");
            Assert.Equal(menu.dialog, EtceteraAndroid.progressDialogShowing);
            if (menu.dialog) Assert.Equal("Loading", EtceteraAndroid.progressDialogTitle);
            Engine.Frame(); // the next scene's hideActivity
            Assert.False(EtceteraAndroid.progressDialogShowing);
        }
        // flare holds the particle system of the last drone menu built in the loop.
        Assert.False(flare.isPlaying);

        // Picking drone "3" involves no fade: one frame after the click the game scene is loaded
        // and PlayerPrefs holds the int 3 under "drone".
        GameObject pick = Menu<droneSelectionController>(drone, m => () => m.OnDroneSelection("3"));
        UICamera.Notify(pick, "OnClick", null);
        Engine.Frame();
        Assert.Equal("dronesGame", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("drone"));
    }

    [Fact]
    public void SettingsGoHomeOrBackAfterTheFadeAndResetReloadsTheScene()
    {
        // These are the texts the reset is expected to put in its progress dialog.
        PlayerPrefs.SetString("activity", "Loading");
        PlayerPrefs.SetString("wait", "Please wait");
        settingsController settings = null;
        // Walk is rebuilt on each load, so settings always points at the newest controller, and
        // the reset check below relies on that.
        Engine.Scene("Walk", () =>
        {
            Fader();
            GameObject cam = new GameObject("GUI Camera");
            cam.tag = "GUICamera";
            cam.AddComponent<Camera>();
            settings = new GameObject("Settings").AddComponent<settingsController>();
        });
        // Each settings callback is paired with the scene it should load once the fade has run.
        var ways = new (System.Func<settingsController, EventDelegate.Callback> click, string scene)[]
        {
            (s => s.OnFade, "0_MainMenu"), (s => s.OnFadeBack, "ARMenu"),
            (s => s.OnFadeBackBuild, "MainMenu"), (s => s.OnFadeBackLifeSize, "LifeSize"),
        };
        foreach (var way in ways)
        {
            // Each way leaves Walk, so Walk is loaded again and its fade-in run before the next
            // button is made.
            Application.LoadLevel("Walk");
            Engine.Run(1.1f);
            ClickAndFade(Button("Button", way.click(settings)), way.scene);
        }

        Application.LoadLevel("Walk");
        Engine.Frame();
        settingsController before = settings;
        // Reset reloads Walk inside the click with no fade. The scene name stays Walk, but the
        // scene callback ran again and replaced settings with a new controller.
        UICamera.Notify(Button("Reset", settings.OnReset), "OnClick", null);
        Assert.Equal("Walk", Application.loadedLevelName);
        Assert.NotEqual(before, settings);
        Assert.True(EtceteraAndroid.progressDialogShowing);
        Assert.Equal("Loading", EtceteraAndroid.progressDialogTitle);
        Assert.Equal("Please wait", EtceteraAndroid.progressDialogMessage);
    }

    /// <summary>
    /// A scroll view with a UICenterOnChild grid of three items placed at x = 0, 200 and 400.
    /// </summary>
    static UIScrollView List(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<UIPanel>();
        UIScrollView view = go.AddComponent<UIScrollView>();
        GameObject grid = new GameObject("Grid");
        grid.transform.parent = go.transform;
        grid.AddComponent<UICenterOnChild>();
        for (int i = 0; i < 3; i++)
        {
            GameObject item = new GameObject("Item" + i);
            item.transform.parent = grid.transform;
            item.transform.localPosition = new Vector3(200f * i, 0f, 0f);
        }
        return view;
    }

    [Fact]
    public void ArrowsMoveAndRecentreBothLists()
    {
        scrollController arrows = null;
        Engine.Build(() =>
        {
            arrows = new GameObject("Arrows").AddComponent<scrollController>();
            arrows.menu = List("Menu");
            arrows.instructions = List("Instructions");
            // The expected results follow from recentring on the nearest item. A move of -150
            // brings x = 150 to the centre, nearest Item1 at 200, so the menu settles at x = -200.
            // A move of -330 is nearest Item2 at 400 (70 away, against 130 for Item1), so the
            // instructions settle at x = -400.
            arrows.rightMovement = new Vector3(-150f, 0f, 0f);
            arrows.instructionsMovement = new Vector3(-330f, 0f, 0f);
        });
        Engine.Frame();
        UICenterOnChild menu = arrows.menu.centerOnChild, instructions = arrows.instructions.centerOnChild;

        UICamera.Notify(Button("Right", arrows.OnRight), "OnClick", null);
        Assert.Equal("Item1", menu.centeredObject.name);
        Assert.Equal(-200f, arrows.menu.transform.localPosition.x, 3);
        UICamera.Notify(Button("Left", arrows.OnLeft), "OnClick", null);
        Assert.Equal("Item0", menu.centeredObject.name);
        Assert.Equal(0f, arrows.menu.transform.localPosition.x, 3);

        UICamera.Notify(Button("RightInstructions", arrows.OnRightInstructions), "OnClick", null);
        Assert.Equal("Item2", instructions.centeredObject.name);
        Assert.Equal(-400f, arrows.instructions.transform.localPosition.x, 3);
        UICamera.Notify(Button("LeftInstructions", arrows.OnLeftInstructions), "OnClick", null);
        Assert.Equal("Item0", instructions.centeredObject.name);
    }

    [Fact]
    public void ItemsScaleByDistancePingOnceWhenCentredAndTakeTapsOnlyThere()
    {
        // A mono clip of 4410 samples at 44100 Hz, a tenth of a second long. The assertions
        // compare only clip references.
        AudioClip ping = AudioClip.Create("ping", 4410, 1, 44100, false);
        magicScaler item = null;
        magicScalerRobots robot = null;
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Pony");
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIButton>();
            item = go.AddComponent<magicScaler>();
            item.pingSound = ping;
            robot = new GameObject("Robot").AddComponent<magicScalerRobots>();
            robot.pingSound = ping;
        });
        System.Action<float> place = x =>
        {
            item.transform.position = robot.transform.position = new Vector3(x, 0f, 0f);
            Engine.Frame();
        };
        // The button starts pressed; far from the centre it is expected back at Normal with its
        // collider off.
        item.GetComponent<UIButton>().state = UIButtonColor.State.Pressed;
        // At x = 2 the item is expected at scale 0.3 and the robot at 1.3/3, and no ping plays.
        place(2f);
        Assert.Equal(0.3f, item.transform.localScale.x, 4);
        Assert.Equal(1.3f / 3f, robot.transform.localScale.x, 4);
        Assert.False(item.GetComponent<Collider>().enabled);
        Assert.Equal(UIButtonColor.State.Normal, item.GetComponent<UIButton>().state);
        Assert.Empty(Engine.OneShots);

        // Near the centre, at x = 0.05, the scales reach 0.9 and 2.6, the collider turns on and
        // each scaler pings once, giving two one-shots.
        place(0.05f);
        Assert.Equal(0.9f, item.transform.localScale.x, 4);
        Assert.Equal(2.6f, robot.transform.localScale.x, 4);
        Assert.True(item.GetComponent<Collider>().enabled);
        Assert.Equal(new[] { ping, ping }, Engine.OneShots);

        // At x = 0.15 the collider is already off. Coming back to 0 adds no ping, so it takes
        // leaving to 0.5 and returning to get two more.
        place(0.15f);
        Assert.False(item.GetComponent<Collider>().enabled);
        place(0f);
        Assert.Equal(2, Engine.OneShots.Count);
        place(0.5f);
        place(0f);
        Assert.Equal(4, Engine.OneShots.Count);
    }

    [Fact]
    public void BackgroundScrollsAndThePreviewCameraSitsInTheTopRightCorner()
    {
        // An 800 by 600 screen lets the preview rectangle be checked in pixels.
        Engine.SetScreen(800, 600);
        UITexture background = null;
        Camera preview = null;
        Engine.Build(() =>
        {
            background = new GameObject("Background").AddComponent<UITexture>();
            background.gameObject.AddComponent<animateBackgroundTexture>().animRate = new Vector2(1f, 0.5f);
            preview = new GameObject("Preview").AddComponent<Camera>();
            preview.gameObject.AddComponent<cameraResize>();
        });
        Engine.Run(1f);
        Assert.Equal(0.5f, background.uvRect.x, 3);
        Assert.Equal(0.25f, background.uvRect.y, 3);
        // The preview camera is expected 5 pixels wide with its corner at (795, 595), so its right
        // edge meets the 800-pixel screen width.
        Rect r = preview.pixelRect;
        Assert.Equal(795f, r.x, 2);
        Assert.Equal(595f, r.y, 2);
        Assert.Equal(5f, r.width, 2);
    }
}
