/*
 * Drives TrackableBehaviour status changes through the marker handlers and checks what each one
 * does: pinning and visibility, loading a scene once a marker is found, switching the AR camera on
 * and copying its lens, and storing sighting times and counts that DMController uploads to a local
 * HTTP listener. Marker and WithChild build the fixtures the facts share. LoadThroughMarker resets
 * the engine on each call, so one fact can run several loaders in a row. In every fact, objects
 * are built first, and a frame runs before any status is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using Vuforia;
using Xunit;
using Object = UnityEngine.Object;

// AR markers (seen and lost through TrackableBehaviour's host hook), the scene loaders behind them, the AR camera,
// and the data mining records and their upload.
public class MarkerTests : EngineTest
{
    /// <summary>
    /// Gives the marker's TrackableBehaviour the same trackable name as its object, and a Content
    /// child whose renderer and collider are handed out so the caller can check what the handler
    /// switches on and off.
    /// </summary>
    static TrackableBehaviour Marker(string name, out Renderer content, out Collider collider)
    {
        GameObject go = new GameObject(name);
        TrackableBehaviour marker = go.AddComponent<TrackableBehaviour>();
        marker.mTrackableName = name;
        GameObject child = new GameObject("Content");
        child.transform.parent = go.transform;
        content = child.AddComponent<MeshRenderer>();
        collider = child.AddComponent<BoxCollider>();
        return marker;
    }

    /// <summary>
    /// TrackingVisibility is checked through the first child's activeSelf, so each test object gets
    /// exactly one child.
    /// </summary>
    static GameObject WithChild(string name)
    {
        GameObject go = new GameObject(name);
        new GameObject("Child").transform.parent = go.transform;
        return go;
    }

    [Fact]
    public void HandlersFollowTheMarker()
    {
        TrackableBehaviour marker = null, custom = null;
        TrackableEventHandler handler = null;
        GameObject shown = null, inverted = null;
        Renderer customContent = null;
        Collider customCollider = null;
        Engine.Build(() =>
        {
            marker = Marker("Pony", out _, out _);
            marker.transform.position = new Vector3(1f, 2f, 3f);
            handler = marker.gameObject.AddComponent<TrackableEventHandler>();
            handler.resetTransformIfTracking = true;
            shown = WithChild("Shown");
            shown.AddComponent<TrackingVisibility>();
            inverted = WithChild("Inverted");
            inverted.AddComponent<TrackingVisibility>().inverted = true;
            custom = Marker("Dino", out customContent, out customCollider);
            custom.gameObject.AddComponent<CustomTrackableEventHandler>();
        });
        // This frame lets the built components start before the first status change is sent.
        Engine.Frame();
        GameObject shownChild = shown.transform.GetChild(0).gameObject, invertedChild = inverted.transform.GetChild(0).gameObject;

        // Found: pinned at the origin, and kept there every frame while tracking; the first child shows (inverted: hides).
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        // No frame runs between SetStatus and this check, so the pin happens inside the status
        // callback; the next lines move the marker and check that it is pinned again one frame
        // later.
        Assert.Equal(Vector3.zero, marker.transform.position);
        marker.transform.position = Vector3.one;
        Engine.Frame();
        Assert.Equal(Vector3.zero, marker.transform.position);
        Assert.True(shownChild.activeSelf);
        Assert.False(invertedChild.activeSelf);

        // Lost: no longer pinned; the children swap.
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        // After the loss the moved position survives a frame, which shows that pinning stops when
        // tracking ends.
        marker.transform.position = Vector3.one;
        Engine.Frame();
        Assert.Equal(Vector3.one, marker.transform.position);
        Assert.False(shownChild.activeSelf);
        Assert.True(invertedChild.activeSelf);

        // Once the handler is destroyed (quitting), a loss no longer reaches the subscribers.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        // Destroy takes effect only after a frame, so Frame runs before the loss; the children
        // then keep their found state.
        Object.Destroy(handler);
        Engine.Frame();
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.True(shownChild.activeSelf);
        Assert.False(invertedChild.activeSelf);

        // The custom handler publishes the state (extended tracking counts as found) and switches renderers and colliders.
        custom.SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
        // markerFound is static, so this value is shared by every CustomTrackableEventHandler in
        // the scene.
        Assert.True(CustomTrackableEventHandler.markerFound);
        custom.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(CustomTrackableEventHandler.markerFound);
        // The loss turns off both the renderer and the collider of the Content child.
        Assert.False(customContent.enabled);
        Assert.False(customCollider.enabled);
    }

    // Builds a marker with the loader T, loses it (extended tracking), then finds it twice: returns the scene that loads once.
    static string LoadThroughMarker<T>(Action<T> setup) where T : MonoBehaviour
    {
        // Each call starts from a fresh engine; the two strings are read back as the progress
        // dialog's title and message at the checks below.
        Engine.Reset();
        PlayerPrefs.SetString("activity", "Loading");
        PlayerPrefs.SetString("wait", "Please wait");
        TrackableBehaviour marker = null;
        Renderer content = null;
        Collider collider = null;
        Engine.Build(() =>
        {
            marker = Marker("Stage", out content, out collider);
            setup(marker.gameObject.AddComponent<T>());
        });
        // A dialog left open before the loader starts is closed by the first frame, as the assert
        // after it shows.
        EtceteraAndroid.showProgressDialog("left", "open");
        int loads = 0;
        // All three scenes bump the same counter, so the count tells how many loads happened
        // whichever scene the loader picks.
        foreach (string scene in new[] { "Stage", "Battle", "Builder" }) Engine.Scene(scene, () => loads++);
        Engine.Frame();
        Assert.False(EtceteraAndroid.progressDialogShowing);

        // Extended tracking hides the content and loads nothing: after 0.1 s no level has been
        // loaded.
        marker.SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
        Assert.False(content.enabled);
        Assert.False(collider.enabled);
        Engine.Run(0.1f);
        Assert.Equal("", Application.loadedLevelName);

        // Only a full TRACKED status shows the content and opens the dialog with the stored
        // strings.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(content.enabled);
        Assert.True(collider.enabled);
        Assert.True(EtceteraAndroid.progressDialogShowing);
        Assert.Equal("Loading", EtceteraAndroid.progressDialogTitle);
        Assert.Equal("Please wait", EtceteraAndroid.progressDialogMessage);
        // A further status before the scene switch must not start a second load, so loads stays at
        // 1.
        marker.SetStatus(TrackableBehaviour.Status.DETECTED); // still before the switch: no second load
        Engine.Run(0.1f);
        Assert.Equal(1, loads);
        return Application.loadedLevelName;
    }

    [Fact]
    public void LoadersOpenTheMarkersScene()
    {
        // With no setup, the base loader opens the scene named after the marker, here "Stage".
        Assert.Equal("Stage", LoadThroughMarker<LoaderTrackableEventHandler>(h => { }));

        // isIAM true leaves an IAM key behind; the next run, without isIAM, deletes a key that was
        // set beforehand.
        Assert.Equal("Battle", LoadThroughMarker<BattleLoaderTrackableEventHandler>(h => { h.sceneToLoad = "Battle"; h.isIAM = true; }));
        Assert.True(PlayerPrefs.HasKey("IAM"));
        LoadThroughMarker<BattleLoaderTrackableEventHandler>(h => { h.sceneToLoad = "Battle"; PlayerPrefs.SetInt("IAM", 0); });
        Assert.False(PlayerPrefs.HasKey("IAM"));

        // Unlike the battle loader without isIAM, the build loader leaves the IAM key in place.
        Assert.Equal("Builder", LoadThroughMarker<BuildLoaderTrackableEventHandler>(h => { h.sceneToLoad = "Builder"; PlayerPrefs.SetInt("IAM", 0); }));
        Assert.True(PlayerPrefs.HasKey("IAM"));
    }

    [Fact]
    public void ARCameraSwitchesAndLendsItsLens()
    {
        VuforiaBehaviour ar = null;
        Camera arCamera = null, view = null;
        // The lens is built from the same angle and clip planes given to the AR camera, so the
        // view's copy can be compared by equality.
        Matrix4x4 lens = Matrix4x4.Perspective(41f, 1.5f, 0.05f, 2000f);
        Engine.Build(() =>
        {
            arCamera = new GameObject("ARCamera").AddComponent<Camera>();
            ar = arCamera.gameObject.AddComponent<VuforiaBehaviour>();
            ar.enabled = false;
            arCamera.fieldOfView = 41f;
            arCamera.nearClipPlane = 0.05f;
            arCamera.farClipPlane = 2000f;
            arCamera.projectionMatrix = lens;
            new GameObject("Enabler").AddComponent<vuforiaEnabler>();
            view = new GameObject("Camera").AddComponent<Camera>();
            view.gameObject.AddComponent<SyncCamera>().vuforiaCamera = arCamera;
        });
        // One enabler with its default isActive turns VuforiaBehaviour on within the first frame.
        Engine.Frame();
        Assert.True(ar.enabled);

        // A second enabler set inactive turns it off, yet regaining focus turns it back on while
        // the first enabler is still active.
        Engine.Build(() => new GameObject("Disabler").AddComponent<vuforiaEnabler>().isActive = false);
        Engine.Frame();
        Assert.False(ar.enabled);
        Engine.ApplicationFocus(true);
        Assert.True(ar.enabled);
        GameObject.Find("Enabler").GetComponent<vuforiaEnabler>().isActive = false;
        ar.enabled = false;
        Engine.ApplicationFocus(true);
        // With both enablers inactive and the behaviour off, regaining focus leaves it off.
        Assert.False(ar.enabled); // both set off: focus keeps it off

        // At 1.3 s the view still has Unity's default 60° field of view; by 1.6 s it has taken the
        // AR camera's angle, clip planes and projection.
        Engine.Run(1.3f);
        Assert.Equal(60f, view.fieldOfView);
        Engine.Run(0.3f);
        Assert.Equal(41f, view.fieldOfView);
        Assert.Equal(0.05f, view.nearClipPlane);
        Assert.Equal(2000f, view.farClipPlane);
        Assert.Equal(lens, view.projectionMatrix);
    }

    [Fact]
    public void ViewTimesAndCountsAreStored()
    {
        // The stored keys are the trackable name followed by "timer" or "counter"; these seed
        // earlier totals.
        PlayerPrefs.SetFloat("zenroFenAR_Ponytimer", 5f);
        PlayerPrefs.SetInt("zenroFenAR_Ponycounter", 2);
        TrackableBehaviour marker = null;
        Renderer content = null;
        GameObject recorder = null;
        Engine.Build(() =>
        {
            marker = Marker("Pony", out content, out _);
            marker.gameObject.AddComponent<DataMiningTrackableEventHandler>();
            recorder = new GameObject("Recorder");
            recorder.AddComponent<DataMiningRecorder>().eventName = "builder";
        });
        Engine.Frame();
        // The AR camera's first report, before any sighting: the stored totals stay, the content hides.
        Assert.Equal(5f, PlayerPrefs.GetFloat("zenroFenAR_Ponytimer"));
        Assert.Equal(2, PlayerPrefs.GetInt("zenroFenAR_Ponycounter"));
        Assert.False(content.enabled);

        // A 1.5 s sighting adds 1 whole second to the stored total and counts one more view.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        // No frame runs between found and lost, so the handler's 1.5 s must come from the wall
        // clock; only whole seconds are added: 5 + 1 = 6.
        Thread.Sleep(1500);
        marker.SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED); // still the same sighting
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(6f, PlayerPrefs.GetFloat("zenroFenAR_Ponytimer"));
        Assert.Equal(3, PlayerPrefs.GetInt("zenroFenAR_Ponycounter"));
        Assert.False(content.enabled);

        // A glance adds no time but counts.
        marker.SetStatus(TrackableBehaviour.Status.DETECTED);
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(6f, PlayerPrefs.GetFloat("zenroFenAR_Ponytimer"));
        Assert.Equal(4, PlayerPrefs.GetInt("zenroFenAR_Ponycounter"));

        // The recorder stores the time its scene lived when the game quits, and adds nothing more when it goes.
        Engine.Quit();
        Object.Destroy(recorder);
        Engine.Frame();
        Assert.Equal(1f, PlayerPrefs.GetFloat("buildertimer"));
        Assert.Equal(1, PlayerPrefs.GetInt("buildercounter"));
    }

    [Fact]
    public void DMControllerUploadsTheTotals()
    {
        // Binding to port 0 and releasing it yields a free port for the HttpListener.
        int port;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        List<NameValueCollection> requests = new List<NameValueCollection>();
        // The task records each query and answers 500 for the Bad marker to cover a refused
        // upload; once server.Stop runs, GetContextAsync throws and the loop ends.
        Task serving = Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = await server.GetContextAsync();
                    NameValueCollection q = ctx.Request.QueryString;
                    lock (requests) requests.Add(q);
                    ctx.Response.StatusCode = q["Marker"] == "zenroFenAR_Bad" ? 500 : 200;
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }   // the listener stopped
        });
        try
        {
            PlayerPrefs.SetString("IPADDRESS", "10.0.0.7");
            PlayerPrefs.SetString("CountryName", "Italy");
            // There are five names but four timers, so the seeding loop stores values for the
            // first four only and "builder" has none.
            string[] markers = { "zenroFenAR_Pony", "zenroFenAR_Bad", "zenroFenAR_Short", "zenroFenAR_Never", "builder" };
            // 3725 s is 1 h 2 min 5 s, which is why the request carries the Timer "01:02:05".
            float[] timers = { 3725f, 10f, 3f, 10f };
            int[] counters = { 4, 1, 5, 0 };
            for (int i = 0; i < timers.Length; i++)
            {
                PlayerPrefs.SetFloat(markers[i] + "timer", timers[i]);
                PlayerPrefs.SetInt(markers[i] + "counter", counters[i]);
            }
            PlayerPrefs.SetInt("zenroFenAR_PonyShared", 1);
            Engine.Build(() =>
            {
                DMController dm = new GameObject("DM").AddComponent<DMController>();
                dm.imageTargets = markers;
                dm.addScoreURL = "http://127.0.0.1:" + port + "/add.php?v=1";
                dm.appName = "Pony AR";
                dm.mainSceneToLoad = "MainMenu";
            });
            // Frames with short sleeps give the real HTTP requests time to finish; the loop stops
            // once the main scene has loaded, or after 1000 tries.
            for (int i = 0; i < 1000 && Application.loadedLevelName != "MainMenu"; i++)
            {
                Engine.Frame();
                Thread.Sleep(5);
            }
            Assert.Equal("MainMenu", Application.loadedLevelName);

            // Only Pony and Bad are sent, in that order: Short's 3 s and Never's 0 count keep them
            // back.
            Assert.Equal(new[] { "zenroFenAR_Pony", "zenroFenAR_Bad" }, requests.ConvertAll(r => r["Marker"]));
            NameValueCollection p = requests[0];
            Assert.Equal("1", p["v"]);
            Assert.Equal("Pony AR", p["AppName"]);
            Assert.Equal("Android", p["OS"]);
            Assert.Equal("Italy", p["Country"]);
            Assert.Equal("10.0.0.7", p["IP"]);
            Assert.Equal("01:02:05", p["Timer"]);
            Assert.Equal("4", p["Counter"]);
            Assert.Equal(SystemInfo.deviceModel, p["Device"]);
            // The Date parameter is exactly fourteen digits.
            Assert.Matches("^[0-9]{14}$", p["Date"]);
            Assert.Equal("1", p["Shared"]);
            // The hash is the lowercase hex MD5 of the parameter values joined in this order and
            // followed by a fixed trailing string, so any change to order or values changes it.
            string signed = "Pony AR" + "Android" + "Italy" + "10.0.0.7" + "zenroFenAR_Pony" + "01:02:05" + "4" +
                            SystemInfo.deviceModel + p["Date"] + "1" + "YOUR_SECRET_KEY";
            Assert.Equal(Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(signed))), p["hash"]);

            // Sent: forgotten. Refused, too short or never counted: kept for the next launch.
            Assert.False(PlayerPrefs.HasKey("zenroFenAR_Ponytimer") || PlayerPrefs.HasKey("zenroFenAR_Ponycounter") || PlayerPrefs.HasKey("zenroFenAR_PonyShared"));
            // The Bad upload got a 500 answer, so its timer and counter remain for the next
            // launch.
            Assert.Equal(10f, PlayerPrefs.GetFloat("zenroFenAR_Badtimer"));
            Assert.Equal(1, PlayerPrefs.GetInt("zenroFenAR_Badcounter"));
            Assert.Equal(5, PlayerPrefs.GetInt("zenroFenAR_Shortcounter"));
            Assert.True(PlayerPrefs.HasKey("zenroFenAR_Nevertimer"));
        }
        finally
        {
            // Stopping the listener makes the pending GetContextAsync throw; the wait for the task
            // is capped at 2 s.
            server.Stop();
            serving.Wait(2000);
        }
    }
}
