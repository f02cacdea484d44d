/*
 * Tests the small gameplay components by driving EngineHost's simulated frames, clock, keys and
 * messages. The covered parts are a cat spawner with a timed animation sequence, a joint that
 * eases another transform toward its own pose, a gizmo colour, a kill plane for bricks, a rotate
 * trigger for held bricks, and a circuit effect animating a private material copy. Brick builds a
 * brick with a Rigidbody, a held state and two child colliders, so trigger tests can send enter
 * and exit per collider.
 */
using System.Linq;
using Assets.Code.Prototype;
using Assets.Code.Prototype.VFX;
using RENNOTIA.BriviRex.Prototype.Bricks;
using RENNOTIA.Frostbound.Audio;
using UnityEngine;
using Xunit;

// The small gameplay components.
public class GameplayTests : EngineTest
{
    /// <summary>
    /// A tolerance of 0.01 degrees absorbs float error in composed rotations.
    /// </summary>
    private static bool Near(Quaternion a, Quaternion b) => Quaternion.Angle(a, b) < 0.01f;

    [Fact]
    public void EachCPressSpawnsATurnedCatThatRunsItsTimeline()
    {
        var prefabs = new GameObject("Prefabs");
        // The prefab sits under an inactive parent, so its own CatController never runs. Only the
        // clones it spawns are active.
        prefabs.SetActive(false);
        var prefab = new GameObject("Cat");
        prefab.transform.SetParent(prefabs.transform);
        var cat = prefab.AddComponent<CatController>();
        cat.animator = prefab.AddComponent<Animator>();
        cat.jumpAnimationTrigger = "Jump";
        cat.walkAnimationName = "Walk";
        new GameObject("Deployer").AddComponent<CatDeployer>().catPrefab = prefab;

        EngineHost.PressKey(KeyCode.C);
        EngineHost.Frames(2);
        GameObject spawned = GameObject.Find("Cat(Clone)");
        // The first clone appears at (118,0,10) turned -45 degrees about Y. Its animator has
        // logged Walk, then Jump.
        Assert.Equal(new Vector3(118, 0, 10), spawned.transform.position);
        Assert.True(Near(Quaternion.Euler(0, -45, 0), spawned.transform.rotation));
        Animator animator = spawned.GetComponent<Animator>();
        Assert.Equal(new[] { "Walk", "Jump" }, animator.triggerLog);

        // A release followed by a new press spawns a second clone. The checks below still follow
        // the first clone, found at 338.
        EngineHost.ReleaseKey(KeyCode.C);
        EngineHost.PressKey(KeyCode.C);
        // Times count from the second press. At 2.8 s two "Cat" logs exist and the first clone has
        // no new trigger. At 3.0 s it has a second Jump, at 5.6 s it has ended on Idle, at 20.4 s
        // it still exists, and at 20.6 s it is gone. The prefab itself survives.
        EngineHost.RunFor(2.8f);
        Assert.Equal(2, EngineHost.Logs.Count(l => l.Value == "Cat"));
        Assert.Equal(2, animator.triggerLog.Count);
        EngineHost.RunFor(0.2f);
        Assert.Equal(new[] { "Walk", "Jump", "Jump" }, animator.triggerLog);
        EngineHost.RunFor(2.6f);
        Assert.Equal("Idle", animator.triggerLog.Last());
        EngineHost.RunFor(14.8f);
        Assert.True(spawned != null);
        EngineHost.RunFor(0.2f);
        Assert.True(spawned == null);
        Assert.True(prefab != null);
    }

    [Fact]
    public void FakeJointEasesOtherTowardItsOwnPoseAndFallsBackToTheFirstChild()
    {
        var joint = new GameObject("Joint");
        // Inactive while other and the pose are set, so the first enabled frame already has both.
        joint.SetActive(false);
        var other = new GameObject("Other").transform;
        joint.AddComponent<SmoothApproachFakeJoint>().other = other;
        joint.transform.position = new Vector3(10, 0, 0);
        joint.transform.rotation = Quaternion.Euler(0, 90, 0);
        joint.SetActive(true);

        EngineHost.Frame(1f);
        // With a one-second frame other moves 1 - e^-1, about 0.632, of the way. That takes x from
        // 0 to about 6.32 and the yaw to about 56.9 degrees.
        float eased = 1f - Mathf.Exp(-1f);
        Assert.True(Vector3.Distance(new Vector3(10 * eased, 0, 0), other.position) < 1e-4f);
        Assert.True(Near(Quaternion.Euler(0, 90 * eased, 0), other.rotation));
        // It goes on from its last value: a move made elsewhere is overwritten.
        other.position = new Vector3(0, 50, 0);
        EngineHost.Frame(1f);
        // After the second second the fraction is 1 - e^-2, about 0.865, so x is about 8.65, as if
        // the move to y = 50 never happened.
        Assert.True(Vector3.Distance(new Vector3(10 * (1f - Mathf.Exp(-2f)), 0, 0), other.position) < 1e-4f);

        var lone = new GameObject("Lone");
        var child = new GameObject("Child").transform;
        child.SetParent(lone.transform);
        // No other is assigned before the object wakes. The test expects the first child to be
        // used and the error "other == null" to be logged.
        var fallback = lone.AddComponent<SmoothApproachFakeJoint>();
        lone.transform.position = new Vector3(0, 4, 0);
        Assert.Same(child, fallback.other);
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Error && l.Value == "other == null");
        EngineHost.Frame(1f);
        // The child starts at the origin, so it reaches 4 × 0.632, about 2.53, on y.
        Assert.Equal(4 * eased, child.position.y, 4);
    }

    [Fact]
    public void GizmoViewerSetsItsColourWhenSelected()
    {
        var viewer = new GameObject("Viewer").AddComponent<SimpleGizmoViewer>();
        viewer.color = Color.red;
        // The message is sent directly because OnDrawGizmosSelected only comes from the editor.
        EngineHost.SendMessage(viewer.gameObject, "OnDrawGizmosSelected", null);
        Assert.Equal(Color.red, Gizmos.color);
    }

    private static (InteractiveBrick brick, Collider a, Collider b) Brick(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        var brick = go.AddComponent<InteractiveBrick>();
        // The rotate tests rely on the brick being held. Tests that need another state overwrite
        // _state.
        brick._state = new HeldBrickState(brick);
        Collider Part(string n)
        {
            var part = new GameObject(n);
            part.transform.SetParent(go.transform);
            return part.AddComponent<BoxCollider>();
        }
        return (brick, Part(name + "A"), Part(name + "B"));
    }

    [Fact]
    public void KillPlaneDestroysOnlyBricksWithTheirEffect()
    {
        var plane = new GameObject("KillPlane");
        plane.AddComponent<BrickKillPlane>();
        var (brick, a, _) = Brick("Brick");
        brick.transform.position = new Vector3(1, -5, 2);
        brick.DestroyEffect = new GameObject("Poof");
        var loose = new GameObject("Loose").AddComponent<BoxCollider>();
        var body = new GameObject("Body");
        body.AddComponent<Rigidbody>();

        // A collider with no brick above it and a bare Rigidbody object must both be ignored:
        // nothing is destroyed and nothing is logged.
        EngineHost.SendMessage(plane, "OnCollisionEnter", new Collision(loose));
        EngineHost.SendMessage(plane, "OnCollisionEnter", new Collision(body.AddComponent<BoxCollider>()));
        EngineHost.Frame();
        Assert.True(loose != null && body != null && brick != null && EngineHost.Logs.Count == 0);

        // A hit from one of the brick's child colliders destroys the brick a frame later and
        // leaves a copy of DestroyEffect at the brick's position.
        EngineHost.SendMessage(plane, "OnCollisionEnter", new Collision(a));
        EngineHost.Frame();
        Assert.True(brick == null);
        Assert.Equal(new Vector3(1, -5, 2), GameObject.Find("Poof(Clone)").transform.position);
    }

    private static BrickRotateTrigger RotateZone(bool clockwise)
    {
        var zone = new GameObject("Zone").AddComponent<BrickRotateTrigger>();
        zone.animator = zone.gameObject.AddComponent<Animator>();
        zone.shouldRotateClockwise = clockwise;
        zone.whoosh = ScriptableObject.CreateInstance<AudioAsset>();
        // The asset needs a name because the audio pool's log line names it, and the test matches
        // on "Whoosh".
        zone.whoosh.name = "Whoosh";
        return zone;
    }

    private static void Trigger(Component zone, string message, Collider c) => EngineHost.SendMessage(zone.gameObject, message, c);

    [Theory]
    [InlineData(true, 90f)]
    [InlineData(false, -90f)]
    public void RotateZoneTurnsAHeldBrickOnceAndPlaysTheWhoosh(bool clockwise, float degrees)
    {
        BrickRotateTrigger zone = RotateZone(clockwise);
        var (brick, a, b) = Brick("Brick");
        Quaternion tilt = brick.transform.rotation = Quaternion.Euler(30, 0, 0);

        // Both colliders of one brick enter, yet it is turned once. The yaw is applied in world
        // space ahead of the existing 30-degree tilt, with one Rotate trigger and one whoosh.
        Trigger(zone, "OnTriggerEnter", a);
        Trigger(zone, "OnTriggerEnter", b);
        Assert.True(Near(Quaternion.Euler(0, degrees, 0) * tilt, brick.transform.rotation));
        Assert.Equal(new[] { "Rotate" }, zone.animator.triggerLog);
        Assert.Single(EngineHost.Logs, l => l.Value.StartsWith("TrivialAudioPool plays Whoosh"));
    }

    [Fact]
    public void RotateZoneWaitsForEveryColliderToLeaveOrADisable()
    {
        BrickRotateTrigger zone = RotateZone(true);
        var (brick, a, b) = Brick("Brick");
        Trigger(zone, "OnTriggerEnter", a);
        Trigger(zone, "OnTriggerEnter", b);
        // Trace: a and b enter, giving the first turn. a leaves and re-enters while b is still
        // inside, so there is no turn.
        Trigger(zone, "OnTriggerExit", a);
        Trigger(zone, "OnTriggerEnter", a);
        Assert.Single(zone.animator.triggerLog);

        // Once b and then a have left, the brick is fully outside. b entering again gives the
        // second turn, 180 degrees in total.
        Trigger(zone, "OnTriggerExit", b);
        Trigger(zone, "OnTriggerExit", a);
        Trigger(zone, "OnTriggerEnter", b);
        Assert.True(Near(Quaternion.Euler(0, 180, 0), brick.transform.rotation));

        zone.enabled = false;
        // After disabling, no animator trigger is left set.
        Assert.Empty(zone.animator.setTriggers);
        zone.enabled = true;
        // The zone behaves as if emptied by the disable: b was still inside, yet a entering counts
        // as a new arrival and gives the third trigger.
        Trigger(zone, "OnTriggerEnter", a);
        Assert.Equal(3, zone.animator.triggerLog.Count);

        // A brick destroyed inside sends no exit; the next brick is still turned.
        Object.Destroy(brick.gameObject);
        EngineHost.Frame();
        Trigger(zone, "OnTriggerEnter", Brick("Next").a);
        Assert.Equal(4, zone.animator.triggerLog.Count);
    }

    private class LooseState : BrickState
    {
        public LooseState(InteractiveBrick brick) : base(brick) { }
    }

    [Fact]
    public void RotateZoneTracksButDoesNotTurnBricksInAnotherState()
    {
        BrickRotateTrigger zone = RotateZone(true);
        var (other, a, _) = Brick("Other");
        // Swapping in a state other than HeldBrickState makes this brick tracked but not turned.
        other._state = new LooseState(other);
        var (held, c, _) = Brick("Held");

        Trigger(zone, "OnTriggerEnter", a);
        Trigger(zone, "OnTriggerEnter", c);
        // The loose brick occupies the zone, so the held brick entering next is not turned either,
        // and the animator gets no trigger.
        Assert.Equal(Quaternion.identity, other.transform.rotation);
        Assert.Equal(Quaternion.identity, held.transform.rotation);
        Assert.Empty(zone.animator.triggerLog);
    }

    [Fact]
    public void CircuitPlaysProgressOnItsOwnMaterialThenDestroysItself()
    {
        var go = new GameObject("Circuit");
        go.SetActive(false);
        var shared = new Material(Shader.Find("Standard"));
        var renderer = new GameObject("Mesh").AddComponent<MeshRenderer>();
        renderer.transform.SetParent(go.transform);
        renderer.sharedMaterial = shared;
        var circuit = go.AddComponent<Circuit>();
        // The curve rises from 0 at time 0 to 2 at time 1. _Progress is checked against it below.
        circuit.EffectCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
        go.SetActive(true);

        EngineHost.RunFor(0.25f);
        // At 0.25 s the renderer shows its own material, not the shared one, with _Progress
        // between 0.9 and 1. The shared material never receives the property.
        Assert.NotSame(shared, renderer.sharedMaterial);
        Assert.InRange(renderer.sharedMaterial.GetFloat("_Progress"), 0.9f, 1f);
        Assert.False(shared.HasProperty("_Progress"));
        EngineHost.RunFor(0.2f);
        // The object still exists at 0.45 s and is gone by 0.55 s.
        Assert.True(go != null);
        EngineHost.RunFor(0.1f);
        Assert.True(go == null);
    }
}
