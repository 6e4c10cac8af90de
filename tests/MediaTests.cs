/*
 * Drives the snapshot path from end to end. The test builds a tagged fader, a UI camera, a
 * disabled share-window tween and a tagged UITexture carrying a snapShotLoader. It then calls the
 * settings controller's snapshot sender and runs two seconds. Last, it checks the saved PNG, the
 * texture read back into the UITexture, the camera, the window position, the progress dialog and
 * the log.
 */
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

// Textures, files and WWW doing their part for the game's scripts: the settings menu's snapshot is
// encoded to Screenshot.png, and the snapshot loader reads it back through WWW into its UITexture.
public class MediaTests : EngineTest
{
    [Fact]
    public void SnapshotIsSavedAndLoadedBackIntoTheShareWindow()
    {
        // The 320 by 200 screen is what the loaded texture's size and its centre pixel at (160,
        // 100) are checked against.
        Engine.SetScreen(320, 200);
        settingsController settings = null;
        Camera uiCamera = null;
        UITexture shown = null;
        TweenPosition window = null;
        Engine.Build(() =>
        {
            new GameObject("Fader") { tag = "fader" }.AddComponent<TweenAlpha>();
            GameObject cam = new GameObject("UI Camera") { tag = "GUICamera" };
            uiCamera = cam.AddComponent<Camera>();
            GameObject share = new GameObject("Share Window");
            window = share.AddComponent<TweenPosition>();
            window.enabled = false;
            window.to = new Vector3(0f, 300f, 0f);
            GameObject image = new GameObject("Snapshot") { tag = "snapshot" };
            shown = image.AddComponent<UITexture>();
            image.AddComponent<snapShotLoader>().backShareTween = share;
            settings = new GameObject("Settings").AddComponent<settingsController>();
        });
        // One frame lets every built component start before the snapshot is requested.
        Engine.Frame();

        settings.OnSnapShotSender();
        Engine.Run(2f);

        Assert.True(File.Exists(Application.persistentDataPath + "/Screenshot.png"));
        Texture2D loaded = shown.mainTexture as Texture2D;
        Assert.NotNull(loaded);
        Assert.Equal(320, loaded.width);
        Assert.Equal(200, loaded.height);
        Assert.Equal(Color.black, loaded.GetPixel(160, 100));
        Assert.True(uiCamera.enabled);
        // The share window is expected to have finished its tween, so it rests exactly on its
        // target of (0, 300, 0).
        Assert.Equal(window.to, window.transform.localPosition);
        Assert.False(EtceteraAndroid.progressDialogShowing);
        Assert.Contains("texture added", Engine.Logs);
    }
}
