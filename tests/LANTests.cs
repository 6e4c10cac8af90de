using System.Linq;
using System.Reflection;
using CallaRio;
using TNet;
using UnityEngine;
using Vuforia;
using Xunit;

// The two-player LAN match from the server menu to the result screen; the other phone is played through
// TNManager's host hooks.
public class LANTests : EngineTest
{
    public LANTests()
    {
        // The game's own statics as a fresh start has them.
        Pause.isPaused = WaitingRoutine.isWaiting = false;
        typeof(WaitingRoutine).GetField("countWaiting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    static T Child<T>(Component parent, string name, float z = 0f) where T : Component =>
        BattleScene.Child<T>(parent.transform, name, new Vector3(0f, 0f, z));

    static TNManager.Message[] Sent(int rfc) => TNManager.sent.Where(m => m.rfcID == rfc).ToArray();

    static void GuiCamera()
    {
        GameObject ui = new GameObject("UI Root") { layer = LayerMask.NameToLayer("GUI"), tag = "NGUICamera" };
        ui.transform.position = new Vector3(0f, 50f, 0f); // NGUI keeps its root away from the scene
        ui.AddComponent<Camera>();
        ui.AddComponent<UICamera>();
    }

    GameObject serverButton, crate;
    LANARController lan;
    InputController input;
    UIButton home;
    GUIController gui;
    GameController gc;

    // The prefabs and the game's scenes, with blank art.
    void Scenes()
    {
        Engine.Build(() =>
        {
            foreach (var c in new[] { ("TRex", 8f, 6f, 5f), ("Pony", 4f, 3f, 9f) })
            {
                GameObject go = BattleScene.Prefab<CharacterBrainLANAR, CharacterLANAR>(c.Item1, c.Item2, c.Item3, c.Item4, false);
                go.GetComponent<CharacterLANAR>().param.scaleModelFactor = 1f;
                Child<LagPosition>(go.transform, "Model").gameObject.AddComponent<LagRotation>(); // the lagging art
            }
            WaitingRoutine routine = new GameObject("WaitingRoutine").AddComponent<WaitingRoutine>();
            routine.labelWait = Child<UILabel>(Child<UIPanel>(routine, "PanelWaiting"), "Label");
            routine.labelError = Child<UILabel>(Child<UIPanel>(routine, "PanelConnection"), "Error");
            routine.panelWaitingGO = routine.labelWait.transform.parent.gameObject;
            routine.panelConnectionGO = routine.labelError.transform.parent.gameObject;
            routine.labelError.text = "Error";
            Engine.Register("WaitingRoutine", routine.gameObject);
            UIButton server = new GameObject("Server").AddComponent<UIButton>();
            Child<UILabel>(server, "Label");
            serverButton = Engine.Asset(server.gameObject);
            crate = Engine.Asset(new GameObject("Crate").AddComponent<TNObject>().gameObject);
        });
        Engine.Register("Text/PonyNames/TRex_English", new Texture2D(2, 2));
        Engine.Scene("2_ServerMenu", Menu);
        Engine.Scene("3_Level", Level);
        Engine.Scene("3_Level_IAM", Level);
        Engine.Scene("4_FinishLevel", Finish);
    }

    // The menu stays across levels (NoDestroy) and hides its panel outside 2_ServerMenu.
    void Menu()
    {
        GuiCamera();
        if (Object.FindObjectOfType<LANARServerMenu>() != null) return;
        GameObject go = new GameObject("ServerMenu");
        go.AddComponent<NoDestroy>();
        LANARServerMenu menu = go.AddComponent<LANARServerMenu>();
        go.AddComponent<TNLobbyClient>();
        UIPanel panel = Child<UIPanel>(menu, "Panel");
        menu.serverPanel = panel.gameObject;
        menu.serverGrid = Child<UITable>(panel, "Grid");
        menu.serverSeekingUI = Child<UILabel>(panel, "Seeking").gameObject;
        menu.startServerBtn = Child<BoxCollider>(panel, "Start").gameObject.AddComponent<UIButton>();
        menu.startServerBtn.onClick.Add(new EventDelegate(menu.StartLocalServer));
        menu.serverButtonPrefab = serverButton;
    }

    void Level()
    {
        GuiCamera();
        new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0f, 6f, -6f);
        GameObject marker = new GameObject("ImageTarget");
        marker.AddComponent<TrackableBehaviour>();
        marker.AddComponent<TrackableEventHandler>();
        marker.AddComponent<TNObject>();
        lan = marker.AddComponent<LANARController>();
        lan.p1SpawnPoint = Child<Transform>(marker.transform, "P1", -0.6f);
        lan.p2SpawnPoint = Child<Transform>(marker.transform, "P2", 0.6f);
        lan.p2SpawnPoint.rotation = Quaternion.Euler(0f, 180f, 0f);

        UICamera ui = Object.FindObjectOfType<UICamera>();
        input = ui.gameObject.AddComponent<InputController>();
        input.joystick = Child<NGUIJoystick>(ui, "Joystick");
        input.buttons = new System.Collections.Generic.List<UIButtonConfig> { BattleScene.Button(ui.transform, "Defend", UIButtonConfig.Trigger.OnPress) };
        gc = new GameObject("GameController").AddComponent<GameController>();
        gc.gameObject.AddComponent<TNObject>();
        gc.popupClose = Child<UISprite>(ui, "PopupClose").gameObject;
        settingsControllerBattle settings = ui.gameObject.AddComponent<settingsControllerBattle>();
        settings.gameController = gc.gameObject;
        home = Child<BoxCollider>(ui, "Home").gameObject.AddComponent<UIButton>();
        home.onClick.Add(new EventDelegate(settings.OnHomeMain));
        gui = new GameObject("GUI").AddComponent<GUIController>();
        new GameObject("AutoCreate").AddComponent<TNAutoCreate>().prefab = crate;
    }

    static void Finish()
    {
        GuiCamera();
        FinishPanelGUI finish = new GameObject("FinishPanel").AddComponent<FinishPanelGUI>();
        finish.p1 = Side(finish, "P1");
        finish.p2 = Side(finish, "P2");
    }

    static DisplayCharacterSpecsFinalGUI Side(Component parent, string name)
    {
        DisplayCharacterSpecsFinalGUI side = Child<DisplayCharacterSpecsFinalGUI>(parent, name);
        side.charNameSprite = Child<UITexture>(side, "Name");
        side.charstats = Child<UITexture>(side, "Stats");
        side.charNameTexture = side.charNameSprite;
        side.bg = Child<UISprite>(side, "Background");
        side.tweenPanel = side.gameObject.AddComponent<TweenScale>();
        return side;
    }

    [Fact]
    public void HostStartsTheServerAndRunsTheMatch()
    {
        Scenes();
        // The snap-and-share scene counts as connected with no channel: the brain starts at once.
        Engine.Scene(ConstantKey.S_SnapShare, () => Object.Instantiate(Resources.Load("Characters/TRex")));
        Application.LoadLevel(ConstantKey.S_SnapShare);
        Engine.Frame();
        Assert.NotNull(typeof(AbstractBrain).GetField("param", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<CharacterBrainLANAR>()));
        PlayerPrefs.SetString("ok", "OK");
        PlayerPrefs.SetString("cancel", "Cancel");
        Application.LoadLevel("2_ServerMenu");
        Engine.Frame();
        LANARServerMenu menu = Object.FindObjectOfType<LANARServerMenu>();
        menu.SendMessage("OnNetworkError", "No network"); // no server of its own to stop: it can still host
        Assert.True(menu.startServerBtn.isEnabled);

        // Without a LAN the menu connects to this device's own address, on TNet's default port.
        Engine.SetInternetReachability(NetworkReachability.NotReachable);
        menu.serverTcpPort = 5130;
        UICamera.Notify(menu.startServerBtn.gameObject, "OnClick", null);
        Engine.Run(0.1f);
        WaitingRoutine overlay = WaitingRoutine.Instance;
        Assert.True(overlay.panelConnectionGO.activeSelf);
        Assert.Equal("Unable to connect to 127.0.0.1:5127", overlay.labelError.text);
        Engine.Run(1.5f);
        Assert.False(TNServerInstance.isActive || overlay.panelConnectionGO.activeSelf);
        Assert.Equal("Error", overlay.labelError.text);

        // On a LAN the lobby lists the server under the device's name, and the menu joins it.
        Engine.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        menu.serverTcpPort = 5127;
        UICamera.Notify(menu.startServerBtn.gameObject, "OnClick", null);
        Engine.Frame();
        Assert.Equal(SystemInfo.deviceName, menu.serverGrid.GetComponentInChildren<UILabel>().text);
        Engine.Run(0.1f);
        Assert.Equal("3_Level", Application.loadedLevelName);
        Assert.True(TNManager.isInChannel && TNManager.isHosting);
        Assert.False(menu.serverPanel.activeSelf || overlay.panelWaitingGO.activeSelf);

        // The host's dinosaur stands on spawn point 1; the match GUI waits hidden; TNAutoCreate made its crate.
        Engine.Frame();
        CharacterLANAR trex = Object.FindObjectOfType<CharacterLANAR>();
        Assert.Equal(new Vector3(0f, 0.01f, -0.6f), trex.transform.position);
        Assert.False(gui.gameObject.activeSelf);
        Assert.True(Object.FindObjectsOfType<TNObject>().Single(o => o.name == "Crate(Clone)").isMine);

        // A phone that joins counts as off the marker for 5 s: both phones pause.
        TrackableBehaviour marker = lan.GetComponent<TrackableBehaviour>();
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Player other = TNManager.RemotePlayerJoin("Phone 2");
        Assert.Null(TNManager.RemotePlayerJoin("Phone 3")); // the host limited the channel to 2
        CharacterLANAR pony = TNManager.RemoteCreate(other, (GameObject)Resources.Load("Characters/Pony"),
            lan.p2SpawnPoint.position, lan.p2SpawnPoint.rotation).GetComponent<CharacterLANAR>();
        Engine.Frame();
        Assert.True(Pause.isPaused && Sent(5).Single().target == Target.OthersSaved);
        Assert.Equal("Please wait, player joining the match", overlay.labelWait.text);
        Assert.Equal(new[] { 1, 2 }, new[] { trex.param.playerNumber, pony.param.playerNumber });
        Assert.True(pony.GetComponentInChildren<LagPosition>().enabled && pony.GetComponentInChildren<LagRotation>().enabled);
        Assert.False(trex.GetComponentInChildren<LagPosition>().enabled);
        Color red = ConstantKey.Color_p2;
        red.a = 0.5f;
        Assert.Equal(red, pony.GetComponentInChildren<UISlider>().foregroundWidget.color);

        // The other phone finds the marker within the grace, and the grace's end takes no second count off: its
        // later loss pauses both until it finds the marker again.
        TNManager.RemoteSend(lan.tno, 1, other.id);
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < 5.1) { Engine.Frame(); System.Threading.Thread.Sleep(20); }
        Assert.Equal(0, lan.trackingLostCounter);
        Assert.False(Pause.isPaused);
        TNManager.RemoteSend(lan.tno, 2, other.id);
        Engine.Frame();
        Assert.True(Pause.isPaused);
        Assert.Equal("Please wait, your opponent lost the marker", overlay.labelWait.text);
        TNManager.RemoteSend(lan.tno, 1, other.id);
        Engine.Frame();
        Assert.False(Pause.isPaused);
        Assert.All(Sent(6), m => Assert.Equal(Target.OthersSaved, m.target));

        // The host's own dinosaur settles the hits and sends them on: a block while defending, then damage.
        void PonyAttacks()
        {
            TNManager.RemoteSend(pony.brain.tno, 8, true, Vector3.back, false);
            BattleScene.Run(0.2f);
            TNManager.RemoteSend(pony.brain.tno, 8, false, Vector3.back, false);
            BattleScene.Run(3f);
        }
        UICamera.Notify(input.buttons[0].gameObject, "OnPress", true);
        PonyAttacks();
        Assert.NotEmpty(Sent(11));
        Assert.All(Sent(11), m => Assert.True(m.obj == trex.brain.tno && m.target == Target.OthersSaved));
        UICamera.Notify(input.buttons[0].gameObject, "OnPress", false);
        input.joystick.position = Vector2.up;
        BattleScene.Run(0.5f);
        input.joystick.position = Vector2.zero;
        PonyAttacks();
        Assert.Equal(10f - 0.77f, trex.param.health, 4); // the pony: (3.2 + 1.8 + 2.7) / 10
        TNManager.Message damage = Sent(10).Single();
        Assert.True(damage.obj == trex.brain.tno && damage.target == Target.OthersSaved);
        Assert.Equal(trex.param.health, (float)damage.args[2]);
        // Only the owner sends its dinosaur's moves and buttons, to all.
        Assert.All(Sent(7).Concat(Sent(8)), m => Assert.True(m.obj == trex.brain.tno && m.target == Target.AllSaved));
        Assert.Equal(new[] { true, false }, Sent(8).Select(m => (bool)m.args[2]));
        Assert.Contains(Sent(7), m => ((Vector3)m.args[0]).z > 0.5f);

        // Both lose the marker; the host goes home, confirms, and tells the other phone first (RFC 31).
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        TNManager.RemoteSend(lan.tno, 2, other.id);
        Engine.Frame();
        Assert.True(Pause.isPaused);
        Assert.Equal("Please, hold the marker in camera view", overlay.labelWait.text);
        UICamera.Notify(home.gameObject, "OnClick", null);
        Assert.Equal(new[] { "OK", "Cancel" }, Prime31.EtceteraAndroid.lastAlertButtons);
        Prime31.EtceteraAndroidManager.alertButtonClicked("OK");
        Engine.Run(1.6f);
        Assert.Equal(Target.Others, Sent(31).Single().target);
        TNManager.RemotePlayerLeave(other);
        Assert.Equal(1, lan.trackingLostCounter); // only this phone is off the marker now
        Engine.Run(1.6f);
        Assert.True(pony == null); // the leaving phone's dinosaur goes with it
        Assert.Equal("2_ServerMenu", Application.loadedLevelName);
        Assert.True(menu.serverPanel.activeSelf);
        Engine.Run(1f);
        Assert.False(TNServerInstance.isActive || TNManager.isConnected || Pause.isPaused);
        Assert.Equal(0, TNLobbyClient.knownServers.list.size + menu.serverGrid.transform.childCount);
        Assert.True(menu.serverSeekingUI.activeSelf);
    }

    [Fact]
    public void ClientJoinsFromTheListAndTheResultScreenFollows()
    {
        Scenes();
        PlayerPrefs.SetInt("IAM", 1);
        IZUtility.SetCharacterParameterIntoPP(new Parameters { characterName = "Pony" });
        Application.LoadLevel("2_ServerMenu");
        Engine.Frame();
        LANARServerMenu menu = Object.FindObjectOfType<LANARServerMenu>();

        // The other phone's server shows in the list (its player already hosts the channel); a click joins it.
        TNServerInstance.Start(5127, 20000, 0, null, true);
        Player host = TNManager.RemotePlayerJoin("Phone 1");
        Engine.Frame();
        GameObject entry = menu.serverGrid.transform.GetChild(0).gameObject;
        Assert.Equal("Game Server", entry.GetComponentInChildren<UILabel>().text);
        UICamera.Notify(entry, "OnClick", null);
        WaitingRoutine overlay = WaitingRoutine.Instance;
        Assert.Equal("Connecting to player Game Server", overlay.labelWait.text);
        Engine.Run(0.1f);
        Assert.Equal("3_Level_IAM", Application.loadedLevelName);
        Assert.True(TNManager.isInChannel && !TNManager.isHosting);

        // This phone's pony stands on spawn point 2 as player 2; the host's dinosaur is player 1.
        CharacterLANAR pony = Object.FindObjectOfType<CharacterLANAR>();
        CharacterLANAR trex = TNManager.RemoteCreate(host, (GameObject)Resources.Load("Characters/TRex"),
            lan.p1SpawnPoint.position, lan.p1SpawnPoint.rotation).GetComponent<CharacterLANAR>();
        Engine.Frame();
        Assert.Equal(new Vector3(0f, 0.01f, 0.6f), pony.transform.position);
        Assert.True(gc.player1 == trex && gc.player2 == pony);
        Assert.Equal("isRemote", trex.name);

        // The host pauses both phones (RFC 5) until this one finds the marker, which it tells the host (RFC 1).
        TNManager.RemoteSend(lan.tno, 5);
        Assert.True(Pause.isPaused);
        Assert.Equal("Ready!", overlay.labelWait.text);
        TrackableBehaviour marker = lan.GetComponent<TrackableBehaviour>();
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(Sent(1).Single().target == Target.Host && (int)Sent(1)[0].args[0] == TNManager.playerID);
        Assert.Equal("Please wait, your opponent lost the marker", overlay.labelWait.text);
        TNManager.RemoteSend(lan.tno, 6);
        Assert.False(Pause.isPaused);

        // The host's dinosaur deals the last blow: the result (RFC 17) goes to all, the winner roars, and the
        // result screen shows it on player 1's side.
        TNManager.RemoteSend(pony.brain.tno, 10, pony.transform.position, Vector3.zero, 0f);
        Assert.Equal(1, Sent(17).Single().args[0]);
        Engine.Run(2f);
        Assert.Equal(HashID.StateWinning, BattleScene.State(trex));
        Assert.Single(Sent(16));
        Engine.Run(2.8f);
        Assert.Equal("4_FinishLevel", Application.loadedLevelName);
        Engine.Run(0.6f);
        FinishPanelGUI finish = Object.FindObjectOfType<FinishPanelGUI>();
        Assert.Equal(Vector3.one * 1.04f, finish.p1.tweenPanel.to);
        Assert.Equal(Vector3.one * 0.96f, finish.p2.tweenPanel.to);
        Assert.Same(Resources.Load("Text/PonyNames/TRex_English"), finish.p1.charNameSprite.mainTexture);
        Assert.False(PlayerPrefs.HasKey("Winner") || PlayerPrefs.HasKey("Loser"));
    }

    [Fact]
    public void WaitingOverlayAddsDotsAndOutlastsNestedWaits()
    {
        Scenes();
        Application.LoadLevel("2_ServerMenu");
        Engine.Frame();
        WaitingRoutine.Waiting();
        WaitingRoutine overlay = WaitingRoutine.Instance;
        Engine.Run(2.7f);
        Assert.Equal("Waiting....", overlay.labelWait.text);
        Engine.Run(0.6f);
        Assert.Equal("Waiting", overlay.labelWait.text); // the fifth tick starts over

        // A nested wait keeps the overlay (and its text) until every wait has stopped.
        WaitingRoutine.Waiting("Connecting", false);
        WaitingRoutine.StopWaiting();
        Engine.Frame();
        Assert.True(overlay.panelWaitingGO.activeSelf);
        Assert.StartsWith("Waiting", overlay.labelWait.text);
        WaitingRoutine.StopWaiting();
        Engine.Frame();
        Assert.False(overlay.panelWaitingGO.activeSelf);

        // TNet's auto-join reports its failure to TNAutoJoinError, which shows it.
        GameObject error = new GameObject("JoinError");
        error.AddComponent<TNAutoJoinError>();
        error.SendMessage("AutoJoinError", "Unable to join");
        Assert.Equal("Unable to join", error.GetComponent<TextMesh>().text);
    }
}
