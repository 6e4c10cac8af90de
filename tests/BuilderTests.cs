/*
 * Drives the builder and gallery scripts through the Engine test harness. Each test builds scenes
 * with Engine.Scene or Engine.Build and loads them. It then feeds input through EasyTouch.Raise,
 * UICamera.Notify, Engine.SetTouches and Engine.SetMouse, advances time with Engine.Run and
 * Engine.Frame, and checks transforms, PlayerPrefs and component state. Save slots live in
 * PlayerPrefs under keys such as RobotSave1, and RobotToLoad names the slot a scene should open,
 * so the tests write and read both. Scene lambdas reassign the test's captured locals, so those
 * locals point at objects from the most recently loaded scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static EasyTouch.EvtType;

// The builder and the gallery: save slots, customising a pony, placing pictures with touch gestures,
// and the cameras that look around them. Blank art; prefabs under Resources "Prefab".
public class BuilderTests : EngineTest
{
    /// <summary>
    /// A slot holding one prefab record. This is the exact JSON text expected when a new Pony save
    /// is started, and it is compared as a whole string.
    /// </summary>
    const string NewSave = "[{\"prefab\":\"Pony\",\"isPrefab\":true}]";

    /// <summary>
    /// Creates a named GameObject under parent (null leaves it at the scene root) at the given
    /// local position and returns its T. Child&lt;Transform&gt; gives back the object's own
    /// transform, while a type the new object lacks is added.
    /// </summary>
    static T Child<T>(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static GameObject Go(Transform parent, string name) => Child<Transform>(parent, name).gameObject;

    /// <summary>
    /// A button on the GUI layer. The BoxCollider gives UICamera something to hit, the UISprite
    /// carries the colour the slot tests read, and the child UILabel is what GetComponentInChildren
    /// finds for slot numbers.
    /// </summary>
    static GameObject Button(string name, MonoBehaviour target = null, string method = null)
    {
        GameObject go = new GameObject(name) { layer = LayerMask.NameToLayer("GUI") };
        go.AddComponent<BoxCollider>();
        go.AddComponent<UISprite>();
        UIButton button = go.AddComponent<UIButton>();
        // The method is named by string on target, so it must match a method of that script
        // exactly. With no target the button gets no onClick delegate at all.
        if (target != null) button.onClick.Add(new EventDelegate(target, method));
        Child<UILabel>(go.transform, "Label");
        return go;
    }

    // The UI camera, and the NGUIFader prefab that level changes go through.
    static void UI()
    {
        // UICamera sits on a camera in the GUI layer, the same layer Button gives its objects.
        GameObject cam = new GameObject("UI Root Camera") { layer = LayerMask.NameToLayer("GUI") };
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        GameObject fader = new GameObject("NGUIFader");
        fader.AddComponent<UIPanel>();
        GameObject fade = Child<BoxCollider>(fader.transform, "Fade").gameObject;
        // Two TweenColor components on the Fade child, in tween groups 100 and 99, are in place
        // before NGUIFader gets tweenFade.
        foreach (int group in new[] { 100, 99 }) fade.AddComponent<TweenColor>().tweenGroup = group;
        fader.AddComponent<NGUIFader>().tweenFade = fade;
        // Registered by name with the harness, the same way the pony and picture prefabs are
        // registered under Prefab/.
        Engine.Register("NGUIFader", fader);
    }

    /// <summary>
    /// Raises one EasyTouch event whose gesture carries the picked object, screen position and
    /// pinch or twist amounts. The position defaults to 640, 360, the point most taps below aim at.
    /// </summary>
    static void Finger(EasyTouch.EvtType type, GameObject picked, float x = 640f, float y = 360f, float pinch = 0f, float twist = 0f) =>
        EasyTouch.Raise(type, new Gesture { pickedObject = picked, position = new Vector2(x, y), deltaPinch = pinch, twistAngle = twist });

    /// <summary>
    /// A horizontal drag with no picked object: deltaPosition dx over a 0.1 s deltaTime, which the
    /// camera tests use to turn or orbit.
    /// </summary>
    static void Drag(float dx) => EasyTouch.Raise(On_Drag, new Gesture { deltaPosition = new Vector2(dx, 0f), deltaTime = 0.1f });

    /// <summary>
    /// Sends OnClick straight to the button through UICamera.Notify, with no raycast, so the button
    /// need not be under any pointer.
    /// </summary>
    static void Click(GameObject button) => UICamera.Notify(button, "OnClick", null);

    static void Load(string level)
    {
        // After the level loads, 2/60 s of engine time runs before the caller's assertions read
        // the new scene.
        Application.LoadLevel(level);
        Engine.Run(2f / 60f);
    }

    /// <summary>
    /// Rounds both values to two decimals before comparing: 0.2999 and 0.30 pass, while 0.30 and
    /// 0.31 do not.
    /// </summary>
    static void Near(float expected, float actual) => Assert.Equal(expected, actual, 2);

    [Fact]
    public void SlotMenusOpenSavesAndStartNewOnesOnlyInBuildingMode()
    {
        // RobotSave2 holds an empty list, but its key exists, and that is enough for slot 02 to
        // show as saved below.
        PlayerPrefs.SetString("RobotSave2", "[]");
        Transform grid = null;
        GameObject pony = null, load = null;
        // One menu builder shared by GalleryMenu and RobotControlMenu. Each load reassigns grid,
        // so grid refers to the latest menu. savingsLimit 3 gives three slots, and grid child i
        // pairs with the key RobotSave(i+1).
        System.Action menu = () =>
        {
            UI();
            BuilderMenu m = new GameObject("Menu").AddComponent<BuilderMenu>();
            grid = Child<Transform>(null, "Grid");
            m.loadGrid = grid.gameObject;
            m.prefabLoadButton = Engine.Asset(Button("Slot"));
            m.ppSavingNameBase = "RobotSave";
            m.ppSaveToLoad = "RobotToLoad";
            m.ppIsBuilderEnabled = "isBuilderEnabled";
            m.levelBuilderMenu = "RobotControlMenu";
            m.levelToLoad = "Gallery";
            m.prefabName = "Pony";
            m.savingsLimit = 3;
        };
        Engine.Scene("GalleryMenu", menu);
        Engine.Scene("RobotControlMenu", menu);
        // The pony button is tagged Pony and the load button RobotSave2. The expected results
        // below are a Pony save and RobotToLoad set to RobotSave2.
        Engine.Scene("BuildStart", () =>
        {
            UI();
            BuilderLoad b = new GameObject("Load").AddComponent<BuilderLoad>();
            b.ppSaveToLoad = "RobotToLoad";
            b.levelToLoad = "Builder";
            pony = Button("PonyBase", b, "ChooseBaseGallery");
            pony.tag = "Pony";
            load = Button("LoadSave", b, "Load");
            load.tag = "RobotSave2";
            b.loadFromSave = load.GetComponent<UIButton>();
        });

        // Visiting: saved slots plain, empty ones faint and dead.
        Load("GalleryMenu");
        // GalleryMenu leaves the builder flag at 0, while RobotControlMenu sets it to 1. The flag
        // changes what a slot click does.
        Assert.Equal(0, PlayerPrefs.GetInt("isBuilderEnabled"));
        GameObject empty = grid.GetChild(0).gameObject, saved = grid.GetChild(1).gameObject;
        // Slot labels have two digits: grid child 2 is the third slot, shown as 03.
        Assert.Equal("03", grid.GetChild(2).GetComponentInChildren<UILabel>().text);
        Near(0.3f, empty.GetComponent<UISprite>().color.a);
        Assert.Equal(Color.white, saved.GetComponent<UISprite>().color);
        // In visiting mode an empty slot does nothing, so the RobotToLoad key is never created.
        Click(empty);
        Assert.False(PlayerPrefs.HasKey("RobotToLoad"));
        Click(saved);
        Assert.Equal("RobotSave2", PlayerPrefs.GetString("RobotToLoad"));
        Assert.True(Prime31.EtceteraAndroid.progressDialogShowing);
        // After 2.6 s the level named by levelToLoad is running.
        Engine.Run(2.6f);
        Assert.Equal("Gallery", Application.loadedLevelName);

        // Building: an empty slot starts a save of the prefab; RobotControlMenu goes on to RobotControl.
        Load("RobotControlMenu");
        Assert.Equal(1, PlayerPrefs.GetInt("isBuilderEnabled"));
        // In building mode the first slot is empty, so clicking it writes a fresh save of
        // prefabName. The next level is RobotControl, not levelToLoad.
        Click(grid.GetChild(0).gameObject);
        Assert.Equal(NewSave, PlayerPrefs.GetString("RobotSave1"));
        Assert.Equal("RobotSave1", PlayerPrefs.GetString("RobotToLoad"));
        Engine.Run(2.6f);
        Assert.Equal("RobotControl", Application.loadedLevelName);

        // BuilderLoad: a base button writes a new save under the slot's name; a saved slot can be loaded.
        PlayerPrefs.SetString("RobotToLoad", "RobotSave4");
        // RobotToLoad was just set to RobotSave4, which has no save, so the load button starts
        // disabled.
        Load("BuildStart");
        Assert.False(load.GetComponent<UIButton>().isEnabled);
        // Choosing the base writes NewSave under the key held in RobotToLoad, and the Builder
        // level follows.
        Click(pony);
        Engine.Run(2.6f);
        Assert.Equal(NewSave, PlayerPrefs.GetString("RobotSave4"));
        Assert.Equal("Builder", Application.loadedLevelName);
        // BuildStart is loaded again because the Builder level replaced it. This path needs only a
        // 1.1 s wait.
        Load("BuildStart");
        Click(load);
        Engine.Run(1.1f);
        Assert.Equal("RobotSave2", PlayerPrefs.GetString("RobotToLoad"));
        Assert.Equal("Builder", Application.loadedLevelName);
    }

    // Alternative parts of one kind under a tappable group.
    static GameObject[] Parts(Transform pony, string name, E_ObjectType type, int count = 1)
    {
        // The group carries the collider and the SelectItem that taps pick. Its children Name0,
        // Name1 and so on are the alternatives, each given its own new Diffuse material.
        Transform group = Child<BoxCollider>(pony, name).transform;
        group.gameObject.AddComponent<SelectItem>().objectType = type;
        GameObject[] parts = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            MeshRenderer r = Child<MeshRenderer>(group, name + i);
            r.sharedMaterial = new Material(Shader.Find("Diffuse"));
            parts[i] = r.gameObject;
        }
        return parts;
    }

    /// <summary>
    /// An option panel whose tween starts disabled. Its children Pony and Unicorn are the two
    /// option sets, and for a plain pony only the first stays active.
    /// </summary>
    static UITweener Options(Transform parent, string name)
    {
        TweenPosition panel = Child<TweenPosition>(parent, name);
        panel.enabled = false;
        Go(panel.transform, "Pony");
        Go(panel.transform, "Unicorn");
        return panel;
    }

    [Fact]
    public void PonyIsCustomisedSavedAndFoundAgainInItsSlot()
    {
        // The prefab is built once and registered as Prefab/Pony, matching the prefab field Pony
        // in NewSave. Bodies, manes and tails come in 2, 3 and 2 variants; eyes, mark, horn and
        // wings are single objects.
        Engine.Build(() =>
        {
            Transform pony = Child<BoxCollider>(null, "Pony").transform;
            SaveItemRoot item = pony.gameObject.AddComponent<SaveItemRoot>();
            item.isPrefab = true;
            item.bodies = Parts(pony, "Body", E_ObjectType.BODY, 2);
            item.hairs = Parts(pony, "Mane", E_ObjectType.MANE, 3);
            item.tails = Parts(pony, "Tail", E_ObjectType.TAIL, 2);
            item.eyes = Parts(pony, "Eyes", E_ObjectType.EYES)[0];
            item.tattoo = Parts(pony, "Mark", E_ObjectType.MARK)[0];
            // A distinctive mark colour. It is checked after loading, where the save carries no
            // colour and the material's own colour is expected to remain.
            item.tattoo.GetComponent<Renderer>().sharedMaterial.color = new Color(1f, 0.8f, 0.2f, 1f);
            item.horn = Parts(pony, "Horn", E_ObjectType.HORN)[0];
            item.wings = Parts(pony, "Wings", E_ObjectType.WINGS)[0];
            item.eyesTextures = new Texture[] { new Texture2D(2, 2), new Texture2D(2, 2) };
            item.tattooTextures = new Texture[] { new Texture2D(2, 2) };
            Engine.Register("Prefab/Pony", pony.gameObject);
        });
        GUIControllerCustomize gui = null;
        GameObject two = null, red = null, wings = null, horn = null, save = null, back = null;
        Engine.Scene("RobotControl", () =>
        {
            UI();
            // The manager is added before the Save button below, which reads
            // SaveSceneManager.Instance when it is wired.
            new GameObject("SaveSceneManager").AddComponent<SaveSceneManager>().ppSaveToLoad = "RobotToLoad";
            gui = new GameObject("GUI").AddComponent<GUIControllerCustomize>();
            Transform t = gui.transform;
            gui.ppSaveToLoad = "RobotToLoad";
            gui.ppIsBuilderEnabled = "isBuilderEnabled";
            gui.mainMenuLevel = "MainMenu";
            gui.savingName = Child<UILabel>(t, "SaveName");
            // The pivot sits at height 1. In building mode the loaded pony is expected at local y
            // -0.27 beneath it.
            gui.pivot = Child<Transform>(null, "Pivot", 0f, 1f, 0f);
            gui.eyesContainer = Options(t, "Eyes");
            gui.maneContainer = Options(t, "Mane");
            gui.tailContainer = Options(t, "Tail");
            gui.markContainer = Options(t, "Mark");
            gui.paintContainer = Options(t, "Paint");
            // After this button, named 2, is clicked, hairs[2] is active and hairs[0] is not.
            two = Button("2", gui, "ChangeComponent");
            // This sprite's red is what the mane shows after the click.
            red = Button("Red", gui, "SelectedColor");
            red.GetComponent<UISprite>().color = Color.red;
            wings = Button("Wings", gui, "WingsButtonClick");
            horn = Button("Horn", gui, "HornButtonClick");
            save = Button("Save", SaveSceneManager.Instance, "Save");
            back = Button("Back", gui, "BackToMain");
        });
        // The text under the saving key is what the progress dialog shows while saving.
        PlayerPrefs.SetString("saving", "Saving");
        PlayerPrefs.SetString("RobotToLoad", "RobotSave1");
        PlayerPrefs.SetString("RobotSave1", NewSave);
        PlayerPrefs.SetInt("isBuilderEnabled", 1);
        Load("RobotControl");

        // First load: the prefab with its default parts, held under the pivot; only the pony's option sets show.
        SaveItem pony = Object.FindObjectOfType<SaveItem>();
        Assert.Equal("Pony(Clone)", pony.name);
        Assert.Same(gui.pivot, pony.transform.parent);
        Near(-0.27f, pony.transform.localPosition.y);
        // RobotSave1 shows as slot 01.
        Assert.Equal("01", gui.savingName.text);
        Assert.True(gui.maneContainer.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(gui.maneContainer.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(pony.bodies[0].activeSelf && pony.hairs[0].activeSelf);
        Assert.False(pony.bodies[1].activeSelf || pony.hairs[2].activeSelf || pony.horn.activeSelf || pony.wings.activeSelf);
        Assert.Same(pony.eyesTextures[0], pony.eyes.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), pony.tattoo.GetComponent<Renderer>().material.color); // the mark's own colour

        // A double tap on the mane selects it and opens its panels; the buttons change it.
        SelectItem mane = pony.hairs[0].GetComponentInParent<SelectItem>();
        // A double tap on the mane group selects it and enables both the mane panel and the paint
        // panel.
        Finger(On_DoubleTap, mane.gameObject);
        Assert.Same(mane, SelectItem.selectedItem);
        Assert.True(gui.maneContainer.enabled && gui.paintContainer.enabled);
        Click(two);
        Click(red);
        Click(wings);
        Click(horn);
        Assert.True(pony.hairs[2].activeSelf && pony.wings.activeSelf && pony.horn.activeSelf);
        Assert.False(pony.hairs[0].activeSelf);
        Assert.Equal(Color.red, pony.hairs[2].GetComponent<Renderer>().material.color);
        // A tap on another part moves the selection there and closes the mane's panel.
        Finger(On_SimpleTap, pony.tails[0].transform.parent.gameObject);
        Assert.False(mane.isSelected);
        Assert.Equal(AnimationOrTween.Direction.Reverse, gui.maneContainer.direction);

        pony.gameObject.SetActive(false); // hidden and shown again, it is still saved
        pony.gameObject.SetActive(true);
        Click(save);
        Assert.Equal("Saving", Prime31.EtceteraAndroid.progressDialogMessage);
        // Only a fragment is matched: fields in the order prefab, name, body, mane, with body 0
        // and mane 2 after the change.
        Assert.Contains("\"prefab\":\"Pony\",\"name\":\"Pony(Clone)\",\"body\":0,\"mane\":2,", PlayerPrefs.GetString("RobotSave1"));
        // After 1.5 s the progress dialog has closed.
        Engine.Run(1.5f);
        Assert.False(Prime31.EtceteraAndroid.progressDialogShowing);
        Click(back);
        Engine.Run(1.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // Visiting the slot later: the pony as saved, out of the pivot.
        PlayerPrefs.SetInt("isBuilderEnabled", 0);
        // With the builder flag off, the same slot loads with no pivot parent. Every change is
        // kept: mane 2 in red, wings and horn shown, and the mark still in its original colour.
        Load("RobotControl");
        pony = Object.FindObjectOfType<SaveItem>();
        Assert.Null(pony.transform.parent);
        Assert.True(pony.hairs[2].activeSelf && pony.wings.activeSelf && pony.horn.activeSelf);
        Assert.False(pony.hairs[0].activeSelf);
        Assert.Equal(Color.red, pony.hairs[2].GetComponent<Renderer>().material.color);
        Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), pony.tattoo.GetComponent<Renderer>().material.color);
    }

    // A framed picture that gestures move, scale, turn and delete; it saves its frame colour.
    static ItemFrame Picture(string name, float x, float z)
    {
        // The root carries the collider, renderer and every gesture script. Frame is shared by
        // ItemFrame and PinchItemFrame, and its four corner pieces are what a pinch rescales.
        GameObject go = Child<BoxCollider>(null, name, x, 0f, z).gameObject;
        go.AddComponent<MeshRenderer>();
        ItemFrame item = go.AddComponent<ItemFrame>();
        PinchItemFrame pinch = go.AddComponent<PinchItemFrame>();
        Transform frame = (pinch.frame = item.frame = Go(go.transform, "Frame")).transform;
        pinch.frameTopLeft = Child<MeshRenderer>(frame, "TopLeft").gameObject;
        pinch.frameTopRight = Child<MeshRenderer>(frame, "TopRight").gameObject;
        pinch.frameBottomLeft = Child<MeshRenderer>(frame, "BottomLeft").gameObject;
        pinch.frameBottomRight = Child<MeshRenderer>(frame, "BottomRight").gameObject;
        go.AddComponent<SelectItem>().objectType = E_ObjectType.PAINT;
        go.AddComponent<DragItem>().movableSurfaceLayer = LayerMask.GetMask("Floor");
        go.AddComponent<TwistItem>().rotationAxis = E_BlockedAxis.Z;
        go.AddComponent<DeleteItem>();
        SaveItemFrame save = go.AddComponent<SaveItemFrame>();
        // The pony part fields on SaveItemFrame get empty arrays, and horn and wings share one
        // spare child.
        save.bodies = save.hairs = save.tails = new GameObject[0];
        save.eyesTextures = save.tattooTextures = new Texture[0];
        save.horn = save.wings = Go(go.transform, "NoOrnament");
        return item;
    }

    static GameObject Wall(string name, float x, float z, float yaw)
    {
        // A 10 by 10 wall only 0.2 thick, on the Floor layer that DragItem moves pictures over.
        // Its face toward the origin lies 0.1 in front of its position.
        BoxCollider wall = Child<BoxCollider>(null, name, x, 0f, z);
        wall.size = new Vector3(10f, 10f, 0.2f);
        wall.transform.eulerAngles = new Vector3(0f, yaw, 0f);
        wall.gameObject.layer = LayerMask.NameToLayer("Floor");
        wall.gameObject.AddComponent<MeshRenderer>();
        wall.gameObject.AddComponent<ExampleDragDropSurface>();
        // galleryVisitScene names Gallery, the level this test loads.
        wall.gameObject.AddComponent<SelectItemWallCollider>().galleryVisitScene = "Gallery";
        return wall.gameObject;
    }

    [Fact]
    public void GalleryPicturesArePlacedSelectedMovedScaledTurnedAndDeleted()
    {
        ItemFrame saved = null;
        GameObject wallA = null, icon = null;
        TouchLook look = null;
        Engine.Scene("Gallery", () =>
        {
            new GameObject("SaveSceneManager").AddComponent<SaveSceneManager>().ppSaveToLoad = "RobotToLoad";
            new GameObject("GUI").AddComponent<GUIControllerCustomize>().ppIsBuilderEnabled = "isBuilderEnabled";
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            look = cam.AddComponent<TouchLook>();
            wallA = Wall("WallA", 0f, 5f, 0f);
            Wall("WallB", 3f, 0f, 90f);
            // It sits 0.2 in front of WallA, and the save record below finds it by its name.
            saved = Picture("FrameOnWallA", -3f, 4.8f);
            icon = new GameObject("Icon");
            DragAndDropItem drop = icon.AddComponent<DragAndDropItem>();
            drop.prefab = Picture("Picture", 0f, 0f).gameObject;
            drop.prefab.GetComponent<SaveItem>().isPrefab = true;
            Engine.Register("Prefab/Picture", drop.prefab);
            // The 1600 by 800 thumbnail gives the dropped picture a 2:1 aspect, so width 2 and
            // height 1.
            Child<UITexture>(icon.transform, "Thumb").mainTexture = new Texture2D(1600, 800);
        });
        PlayerPrefs.SetString("RobotToLoad", "RobotSave5");
        // One record with no prefab field, matched by name, with mane 0 and a red frame colour.
        PlayerPrefs.SetString("RobotSave5", "[{\"name\":\"FrameOnWallA\",\"mane\":0,\"color\":{\"r\":1,\"g\":0,\"b\":0,\"a\":1}}]");
        Load("Gallery");

        // The saved frame comes back red; visiting, it can't be moved or saved; the walls are hidden.
        Assert.Equal(Color.red, saved.frame.GetComponentInChildren<Renderer>().material.color);
        // In visiting mode the restored frame's DragItem is off and nothing enters itemList.
        Assert.False(saved.GetComponent<DragItem>().enabled);
        Assert.Empty(SaveSceneManager.Instance.itemList);
        Assert.False(wallA.GetComponent<Renderer>().enabled);

        // A picture dropped on a wall is placed there, sized by its aspect, in the default frame colour.
        UICamera.Raycast(new Vector3(640f, 360f));
        UICamera.Notify(icon, "OnDragStart", null);
        UICamera.Notify(icon, "OnDragEnd", null);
        // One frame lets the icon's destruction take effect, after which Unity's == reports it as
        // null.
        Engine.Frame();
        Assert.True(icon == null);
        ItemFrame picture = Object.FindObjectsOfType<ItemFrame>()[1];
        // WallA is at z 5 and 0.2 thick, so its front face is at 5 − 0.1 = 4.9.
        Assert.Equal(new Vector3(0f, 0f, 4.9f), picture.transform.position);
        Assert.Equal(new Vector3(2f, 1f, 0.2f), picture.transform.localScale);
        Assert.Equal(ItemFrame.defaultFrameColor, picture.color);
        SelectItem select = picture.GetComponent<SelectItem>();

        // A drag selects it and slides it along the wall (touch look off meanwhile), onto the next wall, facing it.
        Finger(On_TouchStart, null);
        Assert.Same(select, SelectItem.selectedItem);
        Assert.False(look.enabled);
        // A move to x 740 slides the picture about 0.8 along WallA while z stays at the face.
        Finger(On_TouchDown, null, 740f);
        Near(4.9f, picture.transform.position.z);
        Assert.InRange(picture.transform.position.x, 0.7f, 0.9f);
        // At x 1200 the drag crosses onto WallB, whose face is at 3 − 0.1 = 2.9. The picture turns
        // to yaw 90 to face along it.
        Finger(On_TouchDown, picture.gameObject, 1200f);
        Near(2.9f, picture.transform.position.x);
        Near(90f, picture.transform.eulerAngles.y);
        Finger(On_TouchUp, null);
        Assert.True(look.enabled);

        // Two fingers: a pinch grows it to its limit and fits the frame pieces; a twist turns it about its axis.
        Finger(On_TouchStart2Fingers, picture.gameObject);
        // A pinch of 100 stops growth at its limit, 1.5 times the dropped size: (2, 1, 0.2)
        // becomes (3, 1.5, 0.3).
        Finger(On_PinchOut, picture.gameObject, pinch: 100f);
        Assert.Equal(new Vector3(3f, 1.5f, 0.3f), picture.transform.localScale);
        PinchItemFrame pinch = picture.GetComponent<PinchItemFrame>();
        // The frame stays a child of the picture after the pinch, and its corner pieces are
        // rescaled along z.
        Assert.Same(picture.transform, pinch.frame.transform.parent);
        Near(30f, pinch.frameTopLeft.transform.localScale.z);
        Near(15f, pinch.frameTopRight.transform.localScale.z);
        Finger(On_Twist, picture.gameObject, twist: 30f);
        // TwistItem is locked to Z. A 30 degree twist reads back as euler z 330, which is −30
        // wrapped into 0 to 360.
        Near(330f, picture.transform.eulerAngles.z);
        Finger(On_TouchUp2Fingers, picture.gameObject);

        SaveSceneManager.Instance.Save();
        // The new picture's record is entry 0, with prefab Picture and the default frame colour.
        JSONObject item = new JSONObject(PlayerPrefs.GetString("RobotSave5")).list[0];
        Assert.Equal("Picture", item.GetField("prefab").str);
        Assert.Equal(ItemFrame.defaultFrameColor, JSONTemplates.ToColor(item.GetField("color")));

        // A tap on the wall selects the wall instead; a long tap deletes the picture.
        Finger(On_SimpleTap, null, 640f, 650f);
        Assert.Same(wallA.GetComponent<SelectItem>(), SelectItem.selectedItem);
        // A long tap deletes the picture. One frame later it is destroyed and gone from itemList.
        Finger(On_LongTap, picture.gameObject);
        Engine.Frame();
        Assert.True(picture == null);
        Assert.Empty(SaveSceneManager.Instance.itemList);
    }

    [Fact]
    public void CameraTurnsByTouchWithoutGyroscopeFliesToADoubleTappedItemAndBack()
    {
        GameObject cam = null, painting = null;
        // Center sits at the origin, which is where the camera is expected after the simple tap.
        // The painting tagged MovableItem is the double-tap target.
        Engine.Build(() =>
        {
            cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<TouchLook>();
            cam.AddComponent<GyroCam>();
            cam.AddComponent<CameraInspection>().centerCamera = Child<Transform>(null, "Center");
            painting = Child<BoxCollider>(null, "Painting", 0f, 0f, 5f).gameObject;
            painting.tag = "MovableItem";
        });
        // After one frame with no gyroscope, GyroCam is off and TouchLook is on.
        Engine.Frame();
        TouchLook look = cam.GetComponent<TouchLook>();
        Assert.True(look.enabled);
        Assert.False(cam.GetComponent<GyroCam>().enabled);

        // Dragging right turns the view left.
        Drag(10f);
        Near(355f, cam.transform.localEulerAngles.y);

        Finger(On_DoubleTap, painting);
        Assert.False(look.enabled);
        // After 1.1 s the camera stops 2√3 ≈ 3.46 past the painting at z 5, so z ≈ 8.46, looking
        // back along −z at it.
        Engine.Run(1.1f);
        Near(5f + 2f * Mathf.Sqrt(3f), cam.transform.position.z);
        Assert.True(Vector3.Angle(Vector3.back, cam.transform.forward) < 0.1f);
        // A simple tap on the item returns the camera to the origin and turns TouchLook on again.
        Finger(On_SimpleTap, painting);
        Engine.Run(1.1f);
        Assert.True(cam.transform.position.magnitude < 0.001f);
        Assert.True(look.enabled);
    }

    [Fact]
    public void OrbitCamerasOrbitByDragAndZoomByPinchWithinLimits()
    {
        Transform target = null, far = null, near = null;
        // Both orbit cameras circle one target at height 1.
        Engine.Build(() =>
        {
            target = Child<Transform>(null, "Target", 0f, 1f, 0f);
            far = Child<OrbitCamTouches>(null, "OrbitCam").transform;
            far.GetComponent<OrbitCamTouches>().target = target;
            near = Child<OrbitCamTouchesNew>(null, "OrbitCamNew").transform;
            near.GetComponent<OrbitCamTouchesNew>().target = target;
        });
        Engine.Frame();
        // A drag of 100 plus 3 s of settling leaves both cameras at yaw 80.
        Drag(100f);
        Engine.Run(3f);
        Near(80f, far.eulerAngles.y);
        Near(80f, near.eulerAngles.y);
        // A pinch out of 6 brings the far camera to distance 20 and the near one to 1. A pinch in
        // of 60 then takes them to 40 and 20, so the same pinches end at different distances for
        // the two cameras.
        Finger(On_PinchOut, null, pinch: 6f);
        Engine.Frame();
        Near(20f, Vector3.Distance(far.position, target.position));
        Near(1f, Vector3.Distance(near.position, target.position));
        Finger(On_PinchIn, null, pinch: 60f);
        Engine.Frame();
        Near(40f, Vector3.Distance(far.position, target.position));
        Near(20f, Vector3.Distance(near.position, target.position));
    }

    /// <summary>
    /// Records each OnPress, OnClick and OnRelease message it receives, in arrival order.
    /// </summary>
    class Switch : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void OnPress() { got.Add("press"); }
        void OnClick() { got.Add("click"); }
        void OnRelease() { got.Add("release"); }
    }

    [Fact]
    public void TouchInputSendsPressClickAndReleaseToTheObjectTouched()
    {
        Switch lamp = null, wall = null;
        Engine.Build(() =>
        {
            // TouchInput raycasts from its own camera against the Characters mask. The lamp
            // straight ahead is on that layer; the wall to the side is not yet.
            TouchInput input = Child<TouchInput>(null, "Camera");
            input.cam = input.gameObject.AddComponent<Camera>();
            input.layer = LayerMask.GetMask("Characters");
            lamp = Child<BoxCollider>(null, "Lamp", 0f, 0f, 5f).gameObject.AddComponent<Switch>();
            lamp.gameObject.layer = LayerMask.NameToLayer("Characters");
            wall = Child<BoxCollider>(null, "Wall", 4f, 0f, 5f).gameObject.AddComponent<Switch>();
        });
        Engine.Frame(0.02f);
        // One touch through three phases over three frames gives press, click and release, in that
        // order.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
        {
            Engine.SetTouches(new Touch { position = new Vector2(640f, 360f), phase = phase });
            Engine.Frame(0.02f);
        }
        Assert.Equal(new[] { "press", "click", "release" }, lamp.got);

        // No touch: the mouse does the same; objects off the layer mask get nothing.
        foreach (float x in new[] { 640f, 1200f })
        {
            // A mouse press and release at each x. At 640 the lamp gets press and release with no
            // click; at 1200 the wall is off the mask and gets nothing.
            Engine.SetMouse(new Vector2(x, 360f), true);
            Engine.Frame(0.02f);
            Engine.SetMouse(new Vector2(x, 360f), false);
            Engine.Frame(0.02f);
        }
        Assert.Equal(new[] { "press", "click", "release", "press", "release" }, lamp.got);
        Assert.Empty(wall.got);

        // At 25 frames a second (two physics steps a frame) a finger slid from the lamp onto the wall, now
        // on the mask, presses and releases the lamp once and clicks the wall.
        wall.gameObject.layer = lamp.gameObject.layer;
        // Only the lamp is cleared, since the wall has received nothing so far.
        lamp.got.Clear();
        foreach (float x in new[] { 640f, 1200f, 1200f })
        {
            // The finger begins on the lamp at 640, then moves to the wall at 1200 for two 0.04 s
            // frames. The lamp is released once, and the wall is clicked on each moved frame.
            Engine.SetTouches(new Touch { position = new Vector2(x, 360f), phase = x < 1000f ? TouchPhase.Began : TouchPhase.Moved });
            Engine.Frame(0.04f);
        }
        Assert.Equal(new[] { "press", "release" }, lamp.got);
        Assert.Equal(new[] { "click", "click" }, wall.got);
    }
}
