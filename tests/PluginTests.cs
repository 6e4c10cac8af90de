/*
 * Two tests of the plug-in glue. One drives a marker's tracking status and checks that the handler
 * raises its found and lost events, flips isTracking and shows or hides the child renderer. The
 * other writes Parameters to JSON text, checks the text with an independent parser, then reads it
 * back field by field.
 */
using CallaRio;
using UnityEngine;
using Vuforia;
using Xunit;

// The plug-ins doing their part for the game's scripts: a marker found by the AR camera,
// character parameters saved as JSON text.
public class PluginTests : EngineTest
{
    [Fact]
    public void TrackableEventHandlerFollowsTheMarker()
    {
        TrackableBehaviour marker = null;
        TrackableEventHandler handler = null;
        Renderer content = null;
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Marker");
            marker = go.AddComponent<TrackableBehaviour>();
            handler = go.AddComponent<TrackableEventHandler>();
            GameObject child = new GameObject("Pony");
            child.transform.parent = go.transform;
            content = child.AddComponent<MeshRenderer>();
        });
        // One frame runs before the counters are subscribed.
        Engine.Frame();
        int found = 0, lost = 0;
        handler.onTrackingFound += () => found++;
        handler.onTrackingLost += () => lost++;

        // SetStatus takes effect at once: the counts are checked without running any frames.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.Equal(1, found);
        Assert.True(handler.isTracking);
        Assert.True(content.enabled);

        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(1, lost);
        Assert.False(handler.isTracking);
        Assert.False(content.enabled);
    }

    [Fact]
    public void ParametersRoundTripThroughJsonText()
    {
        Parameters p = new Parameters
        {
            characterName = "Rainbow \"Dash\"",
            characterThumbPath = "Thumbs/dash",
            speed = 0.1f,
            strength = 7.25f,
            weight = 3f,
            health = 10f,
            PP_IAP_ID_Premium = "Premium_1",
            playerNumber = 2,
        };

        string text = p.ToJSONObject().ToString();
        // An independent parser confirms the text is valid JSON and stores strength as a number;
        // 7.25 is exact in a float, so it compares equal as a double.
        using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(text))
            Assert.Equal(7.25, doc.RootElement.GetProperty("strength").GetDouble());

        Parameters back = Parameters.FromJSONObject(text);
        Assert.Equal(p.characterName, back.characterName);
        Assert.Equal(p.characterThumbPath, back.characterThumbPath);
        // Exact equality on 0.1f holds only if the float is written with enough digits to read
        // back unchanged.
        Assert.Equal(p.speed, back.speed);
        Assert.Equal(p.strength, back.strength);
        Assert.Equal(p.weight, back.weight);
        Assert.Equal(p.health, back.health);
        Assert.Equal(p.PP_IAP_ID_Premium, back.PP_IAP_ID_Premium);
        Assert.Equal(p.playerNumber, back.playerNumber);
    }
}
