/*
 * Startup, loader, logo, localisation and resolution controllers are checked by registering
 * resources under Resources-style paths with Engine.Register and then building or loading scenes.
 * Engine.Build constructs objects in the current scene, while Engine.Scene supplies the builder
 * that runs when that scene is loaded. Frames and timed runs then advance the controllers, and
 * their results are read from PlayerPrefs, EtceteraAndroid dialog state, textures, sprite names
 * and the loaded level. Shipped reads the English default text files copied beside the test
 * binary; these are the expected values wherever a word has no registered localised text.
 */
using System;
using System.IO;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

// Startup and localisation: texts copied into PlayerPrefs, loaders with localised dialogs, the logo
// intro, art chosen for the system language, and atlases chosen by screen width.
public class StartupTests : EngineTest
{
    public StartupTests()
    {
        EtceteraAndroid.HostReset();
    }

    /// <summary>
    /// These are the fifteen words given to LanguageManager; every word that falls back needs a
    /// matching .txt file among the shipped English defaults.
    /// </summary>
    static readonly string[] Words = { "activity", "wait", "saving", "dismiss", "error", "interneterror", "pagesaved",
        "samplepage", "savingmarker", "websiteaddress", "attention", "email", "dualmode", "ok", "cancel" };

    static string Shipped(string word)
    {
        // A missing file makes ReadAllText throw, so the test fails at that point rather than
        // comparing against an empty string.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Text/English/Default", word + ".txt"));
    }

    [Fact]
    public void LanguageManagerStoresEveryWordThenOpensTheARCamera()
    {
        // With French and country CA, "ok" exists in both the CA and Default folders and the CA
        // text wins. "wait" exists only under Default and is used from there. Every other word
        // falls back to the shipped English text.
        Engine.SetLanguage(SystemLanguage.French);
        PlayerPrefs.SetString("CountryCode", "CA");
        Engine.Register("Text/French/CA/ok", new TextAsset("D'accord"));
        Engine.Register("Text/French/Default/ok", new TextAsset("OK (FR)"));
        Engine.Register("Text/French/Default/wait", new TextAsset("Patientez"));
        Engine.Build(() =>
        {
            LanguageManager manager = new GameObject("Language").AddComponent<LanguageManager>();
            foreach (string w in Words) manager.MyList.Add(new LanguageManager.ClassList { word = w });
        });
        Engine.Frame();

        Assert.Equal("D'accord", PlayerPrefs.GetString("ok"));
        Assert.Equal("Patientez", PlayerPrefs.GetString("wait"));
        foreach (string w in Words)
            if (w != "ok" && w != "wait")
                Assert.Equal(Shipped(w), PlayerPrefs.GetString(w));
        // Storing the words and opening the AR camera scene both finish within a single frame.
        Assert.Equal("ARCameraScene", Application.loadedLevelName);
    }

    [Fact]
    public void LoadersShowTheLocalisedDialogAndLoadTheirScene()
    {
        Engine.SetLanguage(SystemLanguage.Spanish);
        // The Spanish "wait" is registered under a GB folder, and the first dialog's message is
        // expected to be this text. "activity" has no Spanish entry, so the title is the shipped
        // English text.
        Engine.Register("Text/Spanish/GB/wait", new TextAsset("Espere"));
        // These PlayerPrefs values are ignored by the first loader but expected in the second
        // loader's dialog.
        PlayerPrefs.SetString("activity", "Cargando");
        PlayerPrefs.SetString("wait", "Un momento");
        Engine.Scene("Loader", () => new GameObject("Loader").AddComponent<secondLoaderController>().sceneToLoad = "ARMenu");
        Engine.Build(() => new GameObject("Loader").AddComponent<firstLoaderController>().sceneToLoad = "Loader");

        // The first frame loads "Loader" and shows a dialog read from Resources; the next frame
        // loads "ARMenu" and shows a dialog read from PlayerPrefs.
        Engine.Frame();
        Assert.Equal("Loader", Application.loadedLevelName);
        Assert.True(EtceteraAndroid.progressDialogShowing);
        Assert.Equal(Shipped("activity"), EtceteraAndroid.progressDialogTitle);
        Assert.Equal("Espere", EtceteraAndroid.progressDialogMessage);

        Engine.Frame();
        Assert.Equal("ARMenu", Application.loadedLevelName);
        Assert.Equal("Cargando", EtceteraAndroid.progressDialogTitle);
        Assert.Equal("Un momento", EtceteraAndroid.progressDialogMessage);
    }

    [Fact]
    public void LogoFillsWithTimeThenPlaysItsTweensAndLoadsTheNextScene()
    {
        logoController logo = null;
        TweenAlpha[] alphas = null;
        TweenScale scale = null;
        Engine.Scene("Logo", () =>
        {
            logo = new GameObject("Logo").AddComponent<logoController>();
            logo.circle = new GameObject("Circle").AddComponent<UISprite>();
            logo.circle.fillAmount = 0f;
            // At speed 200, one frame leaves the fill at or below 0.9. After a 260 ms Thread.Sleep
            // the next frame reaches a full 1, so the fill follows real elapsed time rather than
            // Engine.Run time.
            logo.speed = 200f;
            logo.nextScene = "RFLogo";
            // The four alphas and the scale start disabled, so the assertions can see the logo
            // enable every one of them.
            alphas = new TweenAlpha[4];
            for (int i = 0; i < 4; i++)
            {
                alphas[i] = new GameObject("Alpha" + i).AddComponent<TweenAlpha>();
                alphas[i].enabled = false;
            }
            logo.D = alphas[0];
            logo.m = alphas[1];
            logo.telriNo = alphas[2];
            logo.fader = alphas[3];
            logo.telriNoScale = scale = alphas[2].gameObject.AddComponent<TweenScale>();
            scale.enabled = false;
            // The fader's end hands on to the next scene.
            logo.fader.eventReceiver = logo.gameObject;
            logo.fader.callWhenFinished = "OnLoad";
        });
        Engine.Scene("RFLogo", () =>
        {
            RFLogoController rf = new GameObject("RF").AddComponent<RFLogoController>();
            TweenAlpha fade = rf.gameObject.AddComponent<TweenAlpha>();
            fade.eventReceiver = rf.gameObject;
            // When this fade finishes it calls OnFenneLor, after which "digitalMagic" is expected
            // to load.
            fade.callWhenFinished = "OnFenneLor";
        });
        Application.LoadLevel("Logo");

        Engine.Frame();
        Assert.InRange(logo.circle.fillAmount, 0f, 0.9f);
        Assert.False(logo.fader.enabled);
        Thread.Sleep(260);
        Engine.Frame();
        Assert.Equal(1f, logo.circle.fillAmount);
        Engine.Frame();
        // One frame after the fill completes, all five tweens run forward, yet the level stays
        // "Logo" until the fader finishes.
        foreach (UITweener t in new UITweener[] { alphas[0], alphas[1], alphas[2], alphas[3], scale })
            Assert.True(t.enabled && t.direction == AnimationOrTween.Direction.Forward);
        Assert.Equal("Logo", Application.loadedLevelName);

        // Each 1.1 s run covers one fade: the fader's OnLoad moves on to RFLogo, then RFLogo's
        // fade moves on to digitalMagic.
        Engine.Run(1.1f);
        Assert.Equal("RFLogo", Application.loadedLevelName);
        Engine.Run(1.1f);
        Assert.Equal("digitalMagic", Application.loadedLevelName);
    }

    [Fact]
    public void ArtFollowsTheSystemLanguageWhenThereIsSomeElseEnglish()
    {
        Texture2D page = new Texture2D(1, 1), pageEn = new Texture2D(1, 1), header = new Texture2D(1, 1);
        Texture2D slot = new Texture2D(1, 1), slotEn = new Texture2D(1, 1);
        // The German page is found under a GB folder and the English page under Default. The slot
        // textures are chosen by a language suffix on their name.
        Engine.Register("Text/Instructions/German/GB/Page1", page);
        Engine.Register("Text/Instructions/English/Default/Page1", pageEn);
        Engine.Register("Text/German/Default/header", header);
        Engine.Register("Text/Various/slot_German", slot);
        Engine.Register("Text/Various/slot_English", slotEn);
        UIAtlas atlas = null;
        UITexture instructions = null, headerTex = null, slotTex = null;
        UISprite friends = null, build = null, walk = null;
        Engine.Scene("Menu", () =>
        {
            new GameObject("Fader") { tag = "fader" }.AddComponent<TweenAlpha>();
            atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            // The atlas holds only German sprite names; the English names are still expected in
            // the Japanese run, where the checks compare names alone.
            foreach (string s in new[] { "seekingfriends_German", "customize_German", "walk_German" })
                atlas.spriteList.Add(new UISpriteData { name = s });
            instructions = new GameObject("Page1").AddComponent<UITexture>();
            instructions.gameObject.AddComponent<InstructionsLocalizer>();
            friends = new GameObject("friendsSprite").AddComponent<UISprite>();
            multilanguageServer server = new GameObject("Server").AddComponent<multilanguageServer>();
            server.mainAtlas = atlas;
            server.headerTex = headerTex = new GameObject("Header").AddComponent<UITexture>();
            BuilderMainMenuController builder = new GameObject("Builder").AddComponent<BuilderMainMenuController>();
            builder.textSprite = slotTex = new GameObject("Slot").AddComponent<UITexture>();
            MainMenuCustomizationController custom = new GameObject("Custom").AddComponent<MainMenuCustomizationController>();
            custom.mainAtlas = atlas;
            custom.buildSprite = build = new GameObject("Build").AddComponent<UISprite>();
            custom.walkSprite = walk = new GameObject("Walk").AddComponent<UISprite>();
        });

        Engine.SetLanguage(SystemLanguage.German);
        Application.LoadLevel("Menu");
        Engine.Frame();
        Assert.Same(page, instructions.mainTexture);
        Assert.Same(header, headerTex.mainTexture);
        Assert.Equal("seekingfriends_German", friends.spriteName);
        Assert.Same(slot, slotTex.mainTexture);
        Assert.Equal("customize_German", build.spriteName);
        Assert.Equal("walk_German", walk.spriteName);

        // Japanese has no registered art, so every texture and sprite falls back to English. The
        // header check compares only the texture's name.
        Engine.SetLanguage(SystemLanguage.Japanese);
        Application.LoadLevel("Menu");
        Engine.Frame();
        Assert.Same(pageEn, instructions.mainTexture);
        Assert.Equal("header", headerTex.mainTexture.name);
        Assert.Equal("seekingfriends_English", friends.spriteName);
        Assert.Same(slotEn, slotTex.mainTexture);
        Assert.Equal("customize_English", build.spriteName);
        Assert.Equal("walk_English", walk.spriteName);
    }

    [Fact]
    public void ScreenWidthPicksTheAtlasAndFontCutoffsInclusive()
    {
        foreach (string size in new[] { "SD", "HD", "SHD" })
        {
            // Each registered atlas and font sits on a GameObject named after its size, so
            // replacement.name shows which one was picked.
            Engine.Register("GUI/" + size + "/Atlas" + size, new GameObject(size).AddComponent<UIAtlas>());
            Engine.Register("GUI/" + size + "/Font" + size, new GameObject(size).AddComponent<UIFont>());
        }
        // 480 still gives SD and 481 gives HD; 1136 still gives HD and 1137 gives SHD. Widths
        // above 2048 also stay SHD.
        foreach (var (width, size) in new[] { (480, "SD"), (481, "HD"), (1136, "HD"), (1137, "SHD"), (2048, "SHD"), (2049, "SHD") })
        {
            Engine.SetScreen(width, 400);
            NewResolutionSwitchController sw = null;
            // The replacements are checked right after Build with no Frame, so the choice is
            // already made while the scene is built.
            Engine.Build(() =>
            {
                sw = new GameObject("Switch").AddComponent<NewResolutionSwitchController>();
                sw.ReferenceAtlas = new GameObject("Atlas").AddComponent<UIAtlas>();
                sw.ReferenceFont = new GameObject("Font").AddComponent<UIFont>();
                sw.screenWidthLabel = new GameObject("Width").AddComponent<UILabel>();
                sw.SDAtlasName = "AtlasSD"; sw.HDAtlasName = "AtlasHD"; sw.SHDAtlasName = "AtlasSHD";
                sw.SDFontName = "FontSD"; sw.HDFontName = "FontHD"; sw.SHDFontName = "FontSHD";
            });
            Assert.Equal(size, sw.ReferenceAtlas.replacement.name);
            Assert.Equal(size, sw.ReferenceFont.replacement.name);
            Assert.Equal(width.ToString(), sw.screenWidthLabel.text);
        }
    }
}
