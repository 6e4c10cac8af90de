/*
 * Clicks on buttons drive the battle and menu settings controllers through taking a snapshot,
 * saving it to the gallery and mailing it. Time is advanced with Engine.Run so that their timed
 * waits elapse. xUnit builds a new instance for each test, so the constructor resets
 * EtceteraAndroid and seeds PlayerPrefs afresh each time. Each seeded value is the key followed by
 * " text", which lets an asserted dialog, alert or mail string show which key it was read from.
 */
using System.IO;
using System.Text.RegularExpressions;
using Prime31;
using UnityEngine;
using Xunit;

// Snapshots and sharing: the battle's settings take a picture of the AR scene without the UI, save
// it into the gallery under a dated name, and hand it to the mail composer.
public class ShareTests : EngineTest
{
    public ShareTests()
    {
        EtceteraAndroid.HostReset();
        // For example "wait" is stored as "wait text", and the progress dialog message is asserted
        // to equal exactly that.
        foreach (string key in new[] { "activity", "wait", "attention", "error", "dismiss", "email" })
            PlayerPrefs.SetString(key, key + " text");
    }

    /// <summary>
    /// The collider and UIButton give UICamera.Notify(go, "OnClick", null) a target, and that
    /// target runs the given controller method.
    /// </summary>
    static GameObject Button(string name, EventDelegate.Callback onClick)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
        return go;
    }

    /// <summary>
    /// Both tests read this same persistent path; the mail attachment is expected to be this exact
    /// string.
    /// </summary>
    static string Shot { get { return Application.persistentDataPath + "/Screenshot.png"; } }

    [Fact]
    public void BattleSnapshotLeavesTheUiOutThenGoesToTheGalleryAndTheMail()
    {
        Engine.SetScreen(240, 160);
        // Three known bytes sit here first, so the test can see the snap click remove the old
        // file. The gallery copy is later compared byte for byte with whatever is at this path
        // then.
        File.WriteAllBytes(Shot, new byte[] { 1, 2, 3 });
        Camera uiCamera = null;
        UITexture shown = null;
        GameObject snap = null, disk = null, mail = null;
        Engine.Build(() =>
        {
            // The assertions expect this tagged camera to be disabled right after the click and
            // enabled again two seconds later.
            uiCamera = new GameObject("UI Camera") { tag = "NGUICamera" }.AddComponent<Camera>();
            GameObject share = new GameObject("Share Window");
            share.AddComponent<TweenPosition>().enabled = false;
            GameObject image = new GameObject("Snapshot") { tag = "snapshot" };
            shown = image.AddComponent<UITexture>();
            image.AddComponent<snapShotLoader>().backShareTween = share;
            settingsControllerBattle settings = new GameObject("Settings").AddComponent<settingsControllerBattle>();
            snap = Button("Snap", settings.OnSnapShotSender);
            disk = Button("Disk", settings.OnDisk);
            mail = Button("Mail", settings.OnEmail);
        });
        Engine.Frame();

        // Straight after the click, the UI camera is off, the old file is gone and the dialog
        // takes its title and message from the "activity" and "wait" keys.
        UICamera.Notify(snap, "OnClick", null);
        Assert.False(uiCamera.enabled);
        Assert.False(File.Exists(Shot));
        Assert.True(EtceteraAndroid.progressDialogShowing);
        Assert.Equal("activity text", EtceteraAndroid.progressDialogTitle);
        Assert.Equal("wait text", EtceteraAndroid.progressDialogMessage);
        Engine.Run(2f);
        Assert.True(uiCamera.enabled);
        // The loaded snapshot matches the 240 by 160 screen set at the start of the test.
        Texture2D loaded = (Texture2D)shown.mainTexture;
        Assert.Equal(240, loaded.width);
        Assert.Equal(160, loaded.height);
        Assert.False(EtceteraAndroid.progressDialogShowing);

        // Saved after a second's wait and a second with the dialog up.
        UICamera.Notify(disk, "OnClick", null);
        Engine.Run(1.05f);
        Assert.True(EtceteraAndroid.progressDialogShowing);
        // At 1.05 s the dialog is up but no gallery folder exists yet; by 2.1 s exactly one file
        // is there.
        Assert.False(Directory.Exists(EtceteraAndroid.galleryPath));
        Engine.Run(1.05f);
        string saved = Assert.Single(Directory.GetFiles(EtceteraAndroid.galleryPath));
        // The pattern requires three hyphen-separated two-digit groups, then two dot-separated
        // two-digit groups, then a final group of one or two digits.
        Assert.Matches(new Regex(@"^MyLittlePonyAR_\d\d-\d\d-\d\d_\d\d\.\d\d\.\d{1,2}\.png$"), Path.GetFileName(saved));
        Assert.Equal(File.ReadAllBytes(Shot), File.ReadAllBytes(saved));
        Assert.False(EtceteraAndroid.progressDialogShowing);
        // No alert appears, unlike the save with nothing snapped in the next test.
        Assert.Null(EtceteraAndroid.lastAlertTitle);

        UICamera.Notify(mail, "OnClick", null);
        Engine.Run(0.15f);
        // The body is the "email" key's text joined directly to the subject, with nothing between
        // them.
        Assert.Equal("", EtceteraAndroid.lastEmailTo);
        Assert.Equal("My Little Pony AR Guide", EtceteraAndroid.lastEmailSubject);
        Assert.Equal("email textMy Little Pony AR Guide", EtceteraAndroid.lastEmailBody);
        Assert.Equal(Shot, EtceteraAndroid.lastEmailAttachment);
    }

    [Fact]
    public void SavingWithoutASnapshotShowsTheAlert()
    {
        GameObject disk = null;
        Engine.Build(() =>
        {
            new GameObject("Fader") { tag = "fader" }.AddComponent<TweenAlpha>();
            new GameObject("UI Camera") { tag = "GUICamera" }.AddComponent<Camera>();
            // This test uses the menu settingsController rather than the battle one, and no snap
            // click comes before the save.
            disk = Button("Disk", new GameObject("Settings").AddComponent<settingsController>().OnDisk);
        });
        Engine.Frame();

        UICamera.Notify(disk, "OnClick", null);
        // After 2.1 s the alert uses the "attention", "error" and "dismiss" keys. The progress
        // dialog, titled from "activity", has been shown and then closed.
        Engine.Run(2.1f);
        Assert.Equal("attention text", EtceteraAndroid.lastAlertTitle);
        Assert.Equal("error text", EtceteraAndroid.lastAlertMessage);
        Assert.Equal(new[] { "dismiss text" }, EtceteraAndroid.lastAlertButtons);
        Assert.Equal("activity text", EtceteraAndroid.progressDialogTitle);
        Assert.False(EtceteraAndroid.progressDialogShowing);
    }
}
