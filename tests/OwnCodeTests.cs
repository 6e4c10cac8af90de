/*
 * Tests the game's own scripts against prefabs registered under Resources names. These cover Pause
 * with the WaitingRoutine overlay and Time.timeScale, and character selection in LoadCharacters
 * passing the chosen Parameters on through PlayerPrefs to the next scene. They also cover the
 * premium lock following its purchase flag, and GameModeController staying one instance across
 * loads. Prefabs are built inside Engine.Build and handed to Engine.Register, and scenes given to
 * Engine.Scene rebuild their objects on each load.
 */
using CallaRio;
using UnityEngine;
using Xunit;

// The project's own code: the pause overlay, the chosen character passed on through PlayerPrefs,
// the premium lock, and the singletons.
public class OwnCodeTests : EngineTest
{
    /// <summary>
    /// Creates a named child under parent with one component and returns that component. The prefab
    /// builders use it to fill the serialized references.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    // The Resources prefabs named by [Prefab]: made inside a builder, so they never wake.
    static void WaitingRoutinePrefab()
    {
        // Both panels start inactive; Pause is expected to activate the waiting panel and set
        // labelWait.
        WaitingRoutine routine = new GameObject("WaitingRoutine").AddComponent<WaitingRoutine>();
        routine.panelWaitingGO = Child<UIPanel>(routine.transform, "PanelWaiting").gameObject;
        routine.labelWait = Child<UILabel>(routine.panelWaitingGO.transform, "Label");
        routine.panelConnectionGO = Child<UIPanel>(routine.transform, "PanelConnection").gameObject;
        routine.labelError = Child<UILabel>(routine.panelConnectionGO.transform, "Error");
        routine.panelWaitingGO.SetActive(false);
        routine.panelConnectionGO.SetActive(false);
        Engine.Register("WaitingRoutine", routine.gameObject);
    }

    static void NGUIFaderPrefab()
    {
        GameObject faderGo = new GameObject("NGUIFader");
        faderGo.AddComponent<UIPanel>();
        GameObject fade = Child<UISprite>(faderGo.transform, "Fade").gameObject;
        fade.AddComponent<BoxCollider>().enabled = false;
        // The same 100 and 99 group pair the other fader setups use, with colours left unset.
        TweenColor fadeIn = fade.AddComponent<TweenColor>();
        fadeIn.tweenGroup = 100;
        fadeIn.enabled = false;
        TweenColor fadeOut = fade.AddComponent<TweenColor>();
        fadeOut.tweenGroup = 99;
        fadeOut.enabled = false;
        faderGo.AddComponent<NGUIFader>().tweenFade = fade;
        Engine.Register("NGUIFader", faderGo);
    }

    [Fact]
    public void PauseStopsTimeUnderTheWaitingOverlay()
    {
        Engine.Build(() =>
        {
            UICameraObject();
            WaitingRoutinePrefab();
        });
        Engine.Frame();

        // The overlay is made from its prefab on first use.
        Pause.PauseGame("Please, hold the marker in camera view");
        WaitingRoutine routine = WaitingRoutine.Instance;
        Assert.True(Pause.isPaused);
        // With timeScale at 0, Time.time stays where it was through the one-second run below.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(routine.panelWaitingGO.activeSelf);
        Assert.Equal("Please, hold the marker in camera view", routine.labelWait.text);
        float stoppedAt = Time.time;
        Engine.Run(1f);
        Assert.Equal(stoppedAt, Time.time);
        // LANARController tells more while paused; a second pause call changes nothing.
        WaitingRoutine.ChangeCurrentWaitingText("Please wait, your opponent lost the marker");
        Pause.PauseGame("Again");
        Assert.Equal("Please wait, your opponent lost the marker", routine.labelWait.text);

        // Unpausing restores timeScale 1 and hides the panel, and the frame after lets Time.time
        // move past stoppedAt.
        Pause.UnPauseGame();
        Engine.Frame();
        Assert.False(Pause.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Time.time > stoppedAt);
        Assert.False(routine.panelWaitingGO.activeSelf);

        // Leaving a match forces the unpaused state.
        Pause.PauseGame();
        // A pause with no text shows the routine's own waitText.
        Assert.Equal(routine.waitText, routine.labelWait.text);
        Pause.ResetPause();
        Engine.Frame();
        Assert.False(Pause.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(routine.panelWaitingGO.activeSelf);
    }

    [Fact]
    public void SelectionPassesTheCharacterOnAndPremiumStaysLocked()
    {
        // These textures are registered at the paths the next scene's specs display is expected to
        // load for Pony. They are checked by reference on nextThumb and nextName at the end.
        Texture2D ponyThumb = new Texture2D(4, 4), ponyName = new Texture2D(4, 4);
        Engine.Register("Characters/Thumbs/PonyThumb", ponyThumb);
        Engine.Register("Text/PonyNames/Pony_English", ponyName);
        UITexture nextThumb = null, nextName = null;
        // With autoLoadFromPlayerPrefs set, the server menu's display reads the chosen character
        // from PlayerPrefs when the scene loads.
        Engine.Scene(ConstantKey.S_ServerMenu, () =>
        {
            UICameraObject();
            DisplayCharacterSpecsWithThumb specs = new GameObject("Specs").AddComponent<DisplayCharacterSpecsWithThumb>();
            specs.autoLoadFromPlayerPrefs = true;
            nextThumb = specs.thumb = Child<UITexture>(specs.transform, "Thumb");
            nextName = specs.charNameSprite = Child<UITexture>(specs.transform, "Name");
            specs.charstats = Child<UITexture>(specs.transform, "Stats");
        });
        LoadCharacters loader = null;
        UIWrapContent grid = null;
        GameObject play = null, buy = null;
        Engine.Build(() =>
        {
            UICameraObject();
            NGUIFaderPrefab();
            // Two character prefabs, TRex then Pony: the grid's first child is TRex and its second
            // Pony. Pony is given a thumb path and the premium id Premium_1.
            BattleScene.Prefab<CharacterBrain, Character>("TRex", 8f, 6f, 5f, true);
            Parameters pony = BattleScene.Prefab<CharacterBrain, Character>("Pony", 4f, 3f, 9f, true).GetComponent<Character>().param;
            pony.characterThumbPath = "PonyThumb";
            pony.PP_IAP_ID_Premium = "Premium_1";

            GameObject item = new GameObject("Item");
            item.AddComponent<UIWidget>();
            DisplayCharacter display = item.AddComponent<DisplayCharacter>();
            display.charName = Child<UILabel>(item.transform, "Name");
            display.thumb = Child<UITexture>(item.transform, "Thumb");
            display.blocked = Child<UISprite>(item.transform, "Lock");
            Engine.Asset(item);

            GameObject scrollView = new GameObject("Scroll View");
            scrollView.AddComponent<UIScrollView>();
            grid = Child<UIWrapContent>(scrollView.transform, "Grid");
            grid.gameObject.AddComponent<UICenterOnChild>();

            DisplayCharacterSpecs specs = new GameObject("Specs").AddComponent<DisplayCharacterSpecs>();
            specs.blocked = Child<UISprite>(specs.transform, "Lock");
            specs.charstats = Child<UITexture>(specs.transform, "Stats");
            specs.charNameSprite = Child<UITexture>(specs.transform, "Name");
            play = Button("Play");
            play.AddComponent<LoadLevelOnClickGameMode>();
            specs.play = play.GetComponent<UIButton>();
            buy = Button("Buy");
            specs.IAPButton = buy.GetComponent<UIButton>();

            loader = new GameObject("LoadCharacters").AddComponent<LoadCharacters>();
            loader.charactersViewPrefab = item;
            loader.scroll = grid;
            loader.displayCharSpecs = specs;
            loader.modelContainer = new GameObject("Models").transform;
            loader.camPivot = new GameObject("Pivot").transform;
            // Play runs both LoadLevelOnClickGameMode and the loader's OnSelection. The
            // PlayerPrefs read after the load shows that the centred character was stored.
            play.GetComponent<UIButton>().onClick.Add(new EventDelegate(loader, "OnSelection"));
        });
        Engine.Frame();

        DisplayCharacter trexItem = grid.transform.GetChild(0).GetComponent<DisplayCharacter>();
        DisplayCharacter ponyItem = grid.transform.GetChild(1).GetComponent<DisplayCharacter>();
        Assert.Equal("Pony", ponyItem.charName.text);
        // TRex shows open, while the premium Pony stays locked as long as its PlayerPrefs flag is
        // unset.
        Assert.False(trexItem.blocked.gameObject.activeSelf);
        Assert.True(ponyItem.blocked.gameObject.activeSelf);
        Assert.True(play.activeSelf);

        // Centring the premium character offers the purchase instead of play.
        grid.GetComponent<UICenterOnChild>().CenterOn(ponyItem.transform);
        Assert.False(play.activeSelf);
        Assert.True(buy.activeSelf);
        Assert.True(ponyItem.blocked.gameObject.activeSelf);

        // Only this test records a purchase; when the store closes the character unlocks.
        PlayerPrefs.SetInt("Premium_1", 1);
        // CheckIfPremiumBought reads the flag just set to 1, so the lock lifts and play replaces
        // buy.
        loader.CheckIfPremiumBought();
        Assert.False(ponyItem.blocked.gameObject.activeSelf);
        Assert.True(play.activeSelf);
        Assert.False(buy.activeSelf);

        // Nothing chosen yet: the default character.
        Assert.Equal(ConstantKey.K_DefaultCharacterName, IZUtility.GetCharacterParameterFromPP().characterName);
        UICamera.Notify(play, "OnClick", null);
        // 1.5 seconds covers the fade before the server menu loads; that is the level for the mode
        // used when none has been chosen.
        Engine.Run(1.5f);
        Assert.Equal(ConstantKey.S_ServerMenu, Application.loadedLevelName);
        // The stored Parameters carry Pony's name, strength 4 and premium id into the new scene,
        // whose display showed the registered textures.
        Parameters chosen = IZUtility.GetCharacterParameterFromPP();
        Assert.Equal("Pony", chosen.characterName);
        Assert.Equal(4f, chosen.strength);
        Assert.Equal("Premium_1", chosen.PP_IAP_ID_Premium);
        Assert.Same(ponyThumb, nextThumb.mainTexture);
        Assert.Same(ponyName, nextName.mainTexture);
    }

    [Fact]
    public void GameModeControllerIsOneInstanceAcrossLoads()
    {
        // The main menu scene brings its own GameModeController and a Customize button; Other
        // brings nothing.
        Engine.Scene(ConstantKey.S_MainMenu, () =>
        {
            new GameObject("GameModeController").AddComponent<GameModeController>();
            Button("Customize").AddComponent<SetGameModeOnClick>().gameMode = GameMode.Customize;
        });
        Engine.Scene("Other", () => { });
        Application.LoadLevel("Other");

        // None in the scene: one is made, and its Init keeps it across loads.
        Assert.Equal(ConstantKey.S_ServerMenu, GameModeController.LevelToLoad());
        GameModeController made = GameModeController.Instance;
        Application.LoadLevel(ConstantKey.S_MainMenu);
        Engine.Frame();
        // The main menu builds a second controller on load, yet only made remains, so the scene's
        // own copy does not survive.
        Assert.Same(made, Assert.Single(Object.FindObjectsOfType<GameModeController>()));

        // Customize is chosen through the rebuilt scene's button, and made keeps it through two
        // more loads.
        UICamera.Notify(GameObject.Find("Customize"), "OnClick", null);
        Application.LoadLevel("Other");
        Application.LoadLevel(ConstantKey.S_MainMenu);
        Engine.Frame();
        Assert.Same(made, Assert.Single(Object.FindObjectsOfType<GameModeController>()));
        Assert.Equal(ConstantKey.S_Customize, GameModeController.LevelToLoad());
    }
}
