/*
 * Checks two UI library behaviours the game relies on. A notified click runs both a button's own
 * scripts and its onClick delegates. A LoadLevelOnClick loads only after NGUIFader's fade has run,
 * and a click made during the fade loads nothing. Each test builds its objects with Engine.Build,
 * steps one frame so they start, then sends clicks with UICamera.Notify.
 */
using UnityEngine;
using Xunit;

// The UI library's part for the game's scripts: a touch on a button reaches the button's
// scripts and delegates; a level change fades the screen, then loads.
public class NGUITests : EngineTest
{
    [Fact]
    public void ClickReachesTheButtonsScriptAndDelegates()
    {
        GameObject link = null, switchButton = null, cam2D = null, cam3D = null;
        UILabel label = null;
        Engine.Build(() =>
        {
            UICameraObject();
            link = Button("BuyTheBook");
            // ButtonGoToURL is expected to open its URL on click, which the engine records as
            // LastURL.
            link.AddComponent<ButtonGoToURL>().URL = "https://example.com/book";

            GUIControllerCustomize gui = new GameObject("GUI").AddComponent<GUIControllerCustomize>();
            gui.ppIsBuilderEnabled = "isBuilderEnabled";
            cam2D = gui.cam2D = new GameObject("Cam2D");
            cam3D = gui.cam3D = new GameObject("Cam3D");
            cam3D.SetActive(false);
            switchButton = Button("Switch");
            // The delegate names SwitchCamera as a string, so the method is found by name on the
            // GUIControllerCustomize target.
            switchButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(gui, "SwitchCamera"));
            label = new GameObject("Label").AddComponent<UILabel>();
            // The label under the Switch button shows 2D while the 3D camera is active, and 3D
            // after switching back.
            label.transform.parent = switchButton.transform;
        });
        Engine.Frame();

        UICamera.Notify(link, "OnClick", null);
        Assert.Equal("https://example.com/book", Engine.LastURL);

        // The delegate finds the pressed button through UIButton.current.
        UICamera.Notify(switchButton, "OnClick", null);
        Assert.Equal("2D", label.text);
        Assert.True(cam3D.activeSelf);
        Assert.False(cam2D.activeSelf);
        UICamera.Notify(switchButton, "OnClick", null);
        Assert.Equal("3D", label.text);
        Assert.True(cam2D.activeSelf);
    }

    [Fact]
    public void FadeAndLoadLevelLoadsAfterTheFade()
    {
        int menuLoads = 0, otherLoads = 0;
        Engine.Scene("Menu", () => { menuLoads++; UICameraObject(); });
        Engine.Scene("Other", () => otherLoads++);
        GameObject play = null, other = null, fade = null;
        Engine.Build(() =>
        {
            UICameraObject();
            GameObject faderGo = new GameObject("NGUIFader");
            faderGo.AddComponent<UIPanel>();
            fade = new GameObject("Fade");
            fade.transform.parent = faderGo.transform;
            fade.AddComponent<UISprite>().color = Color.clear;
            fade.AddComponent<BoxCollider>().enabled = false;
            TweenColor fadeIn = fade.AddComponent<TweenColor>();
            // Group 100 goes from clear to black before the load; group 99 goes from black back to
            // clear after it.
            fadeIn.tweenGroup = 100;
            fadeIn.from = Color.clear;
            fadeIn.to = Color.black;
            fadeIn.enabled = false;
            TweenColor fadeOut = fade.AddComponent<TweenColor>();
            fadeOut.tweenGroup = 99;
            fadeOut.from = Color.black;
            fadeOut.to = Color.clear;
            fadeOut.enabled = false;
            faderGo.AddComponent<NGUIFader>().tweenFade = fade;

            play = Button("Play");
            play.AddComponent<LoadLevelOnClick>().levelName = "Menu";
            other = Button("Other");
            other.AddComponent<LoadLevelOnClick>().levelName = "Other";
        });
        Engine.Frame();

        UICamera.Notify(play, "OnClick", null);
        UICamera.Notify(other, "OnClick", null); // during the fade: ignored
        Engine.Run(0.5f);
        Assert.True(NGUIFader.Instance.IsFading);
        // Half a second in, the fade is running, the Fade sprite's collider is on and Menu has not
        // been loaded.
        Assert.True(fade.GetComponent<Collider>().enabled);
        Assert.Equal(0, menuLoads);

        // 0.6 more seconds passes the one-second fade. Menu has loaded once, Other never, and the
        // collider is off again.
        Engine.Run(0.6f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1, menuLoads);
        Assert.Equal(0, otherLoads);
        Assert.False(NGUIFader.Instance.IsFading);
        Assert.False(fade.GetComponent<Collider>().enabled);

        // The new level fades back in over one second.
        Engine.Run(1f);
        Assert.Equal(Color.clear, fade.GetComponent<UISprite>().color);
    }
}
