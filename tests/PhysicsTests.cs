/*
 * Two xUnit tests, each building a scene through Engine.Build, advancing simulated time with
 * Engine.Run, then checking positions, physics flags and event lists. The drone test walks one
 * fixed sequence: it rests with the engine off, ToggleEngine switches gravity off and drag to 1 so
 * it lifts, the left stick climbs, the right stick pushes along x, and a second toggle lets it
 * fall. The sight test subscribes to onSightObject and onLostObject, then moves targets into and
 * out of a trigger sphere of radius 5 and the view cone round the eyes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The physics step doing its part for the game's scripts: a drone flown by forces from its
// buttons and joysticks, a sight sense noticing what enters its sphere inside its view cone.
public class PhysicsTests : EngineTest
{
    [Fact]
    public void DroneTakesOffAndFliesByForce()
    {
        // Declared outside the builder so the lambda can assign them and the test body can read
        // them after Build returns.
        DroneController drone = null;
        NGUIJoystick left = null, right = null;
        Engine.Build(() =>
        {
            GameObject cam = new GameObject("Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 1f, -5f);

            GameObject floor = new GameObject("Floor");
            // The box is 1 high and centred at y -0.5, so its top surface sits at y 0, just under
            // the drone's start of 0.3.
            floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);

            GameObject go = new GameObject("Drone");
            go.transform.position = new Vector3(0f, 0.3f, 0f);
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>();
            drone = go.AddComponent<DroneController>();
            drone.drone = new[] { new GameObject("Model") };
            // Started inactive so the check after the first second shows the controller activated
            // it.
            drone.drone[0].SetActive(false);
            drone.body = new GameObject("Body").transform;
            drone.body.parent = go.transform;
            drone.basement = new GameObject("Base").transform;
            drone.droneSound = go.AddComponent<AudioSource>();
            drone.takeOffButton = new GameObject("TakeOff");
            drone.landButton = new GameObject("Land");
            drone.landButton.AddComponent<BoxCollider>();
            drone.landButton.transform.position = new Vector3(0f, 100f, 0f);
            left = drone.leftJoystick = new GameObject("LeftStick").AddComponent<NGUIJoystick>();
            right = drone.rigthJoystick = new GameObject("RightStick").AddComponent<NGUIJoystick>();
            drone.elevationSpeed = 10f;
            drone.movementSpeed = 10f;
            drone.rotationSpeed = 2f;
            drone.helixAngularSpeed = 2f;
            drone.rotorAngularSpeed = 1f;
        });
        // Fetched after Build, once the drone exists, so later checks can read gravity, drag and
        // velocity directly.
        Rigidbody body = drone.GetComponent<Rigidbody>();
        Engine.Run(1f);
        Assert.True(drone.drone[0].activeSelf);
        Assert.InRange(drone.transform.position.y, 0.2f, 0.3f); // resting on the floor
        right.position = new Vector2(1f, 0f);
        Engine.Run(0.5f);
        Assert.Equal(0f, drone.transform.position.x); // the sticks act only with the engine on

        // The stick is centred again before the engine starts, so the lift measured next comes
        // from the engine alone.
        right.position = Vector2.zero;
        drone.ToggleEngine();
        Assert.False(drone.takeOffButton.activeSelf);
        Assert.True(drone.landButton.activeSelf);
        Assert.False(body.useGravity);
        Assert.Equal(1f, body.drag);
        Engine.Run(0.5f);
        float lifted = drone.transform.position.y;
        // Compared with the start height of 0.3 set at build time.
        Assert.True(lifted > 0.3f);

        left.position = new Vector2(0f, 1f);
        Engine.Run(1f);
        // With elevationSpeed 10 and the left stick fully up, one second must add more than a
        // whole unit over the hover height.
        Assert.True(drone.transform.position.y > lifted + 1f);

        left.position = Vector2.zero;
        // The left stick is released first, so only the right stick's push along +x acts in this
        // second.
        right.position = new Vector2(1f, 0f);
        Engine.Run(1f);
        Assert.True(drone.transform.position.x > 1f);
        Assert.True(body.velocity.x > 1f);
        Assert.True(drone.transform.forward.x > 0.5f); // the nose turns toward the push

        right.position = Vector2.zero;
        // The second toggle restores gravity; three seconds give it time to drop back onto the
        // floor top at y 0.
        drone.ToggleEngine();
        Assert.True(body.useGravity);
        Engine.Run(3f);
        Assert.InRange(drone.transform.position.y, 0.2f, 0.3f); // fell back onto the floor
    }

    [Fact]
    public void SightSenseSeesWhatEntersItsConeAndLosesIt()
    {
        SightSense sense = null;
        GameObject front = null, behind = null;
        // Targets sit on the Characters layer to match sightLayer, and carry a Rigidbody with
        // gravity off so they stay where placed and the trigger sphere can report them.
        GameObject MakeTarget(string name, Vector3 at)
        {
            GameObject t = new GameObject(name);
            t.layer = LayerMask.NameToLayer("Characters");
            t.AddComponent<BoxCollider>();
            t.AddComponent<Rigidbody>().useGravity = false;
            t.transform.position = at;
            return t;
        }
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Pony");
            Transform eyes = new GameObject("Eyes").transform;
            eyes.parent = go.transform;
            // The eyes are offset 1 up and 0.5 forward from the pony at the origin, so the view
            // cone opens toward +z.
            eyes.localPosition = new Vector3(0f, 1f, 0.5f);
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 5f;
            sense = go.AddComponent<SightSense>();
            sense.eyes = eyes;
            sense.viewRangeCollider = sphere;
            sense.sightLayer = LayerMask.GetMask("Characters");
            // Both targets start 20 units away, well outside the radius-5 sphere, so nothing is
            // seen at first.
            front = MakeTarget("Opponent", new Vector3(0f, 1f, 20f));
            behind = MakeTarget("Behind", new Vector3(0f, 1f, -20f));
        });
        var seen = new List<string>();
        var lost = new List<string>();
        sense.onSightObject += (t, distance, angle) => seen.Add(t.name);
        sense.onLostObject += t => lost.Add(t.name);
        Engine.Run(0.5f);
        Assert.Empty(seen);

        // Three units behind is inside the sphere but behind the eyes, so the cone must exclude
        // it.
        behind.transform.position = new Vector3(0f, 1f, -3f);
        front.transform.position = new Vector3(1f, 1f, 4f); // inside the sphere round the eyes, 16° off their forward
        Engine.Run(0.5f);
        // Only the front target is reported, showing the sphere alone is not enough without the
        // cone.
        Assert.Equal(new[] { "Opponent" }, seen);
        Assert.Same(front.transform, sense.closestTarget);

        // Twelve units ahead is outside the radius-5 sphere, so the target is lost and
        // closestTarget is cleared.
        front.transform.position = new Vector3(0f, 1f, 12f);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "Opponent" }, lost);
        Assert.Null(sense.closestTarget);

        front.transform.position = new Vector3(1f, 1f, 4f);
        Engine.Run(0.5f);
        // The target is seen once more first, so leaving both sphere and cone at once must still
        // raise a single loss.
        front.transform.position = new Vector3(0f, 1f, -12f); // out of the cone and the sphere in one frame
        Engine.Run(0.5f);
        Assert.Equal(new[] { "Opponent", "Opponent" }, lost);
    }
}
