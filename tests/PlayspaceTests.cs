/*
 * Tests for the playspace setup UI. MakeScene builds a tracked AR plane, a camera, the controllers
 * it uses, and a relocatable play hierarchy holding a unit table mesh. It then configures a
 * TangoPlayspaceUI through serialized-field helpers and runs one frame. Tests drive the UI with
 * EngineHost frames, simulated taps and camera aims, and read its private marker, icon and anchor
 * fields by reflection. A recording canvas manager and a counter on the play-area global event
 * capture the side effects checked when the area is finalized.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleARCore;
using GoogleARCore.HelloAR;
using RENNOTIA.Breathe.UI;
using RENNOTIA.BriviRex.Assets.Code.Prototype;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.Core;
using RENNOTIA.Entities;
using RENNOTIA.FoxHole.Prototype.PlayControl;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PlayspaceTests : EngineTest
{
    /// <summary>
    /// Registered as the ICanvasManager service in MakeScene, so each show and dismiss call is
    /// recorded in order with the entity's name.
    /// </summary>
    private class RecordingCanvasManager : ICanvasManager
    {
        public readonly List<string> Calls = new List<string>();
        public void ShowOnTop(Entity e) => Calls.Add("show " + e.name);
        public void Dismiss(Entity e) => Calls.Add("dismiss " + e.name);
    }

    private TangoPlayspaceUI _ui;
    private Camera _camera;
    private GameObject _hierarchy, _border, _mesh;
    private BoxCollider _handle;
    private HelloARController _helloAR;
    private readonly RecordingCanvasManager _canvases = new RecordingCanvasManager();
    /// <summary>
    /// Counts raises of the play-area global event. AssertFinalized expects it to equal the
    /// pathfinding scan count.
    /// </summary>
    private int _playAreaChanged;

    /// <summary>
    /// Gives the entity the GameObject's name and links the two through MakeEntityReference.
    /// </summary>
    private static Entity Tracked(GameObject go)
    {
        var e = ScriptableObject.CreateInstance<Entity>();
        e.name = go.name;
        EntitiesTests.MakeEntityReference(go, e);
        return e;
    }

    // A 100 x 100 AR plane at y = 0 around (0, 0, 20); minimum area 10 x 10.
    private void MakeScene()
    {
        EntitiesTests.MakeTracker();
        Services.Register<ICanvasManager>(_canvases);
        Session.HostPlanes.Add(new TrackedPlane(new Pose(new Vector3(0, 0, 20), Quaternion.identity), 100, 100));
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        _camera = cam.AddComponent<Camera>();
        // The camera starts aimed at the plane's centre, so the first hit is (0, 20).
        LookAt(0, 20);
        _helloAR = new GameObject("HelloAR").AddComponent<HelloARController>();
        new GameObject("ARCore").AddComponent<ARCoreController>();
        new GameObject("Astar").AddComponent<AstarPath>();
        new GameObject("Input").AddComponent<InputController>();
        new GameObject("Reticle").AddComponent<TangoReticleUI>();
        var book = new GameObject("Book");
        book.AddComponent<BookController>();
        book.transform.position = new Vector3(0, 0, -50); // out of view

        _hierarchy = new GameObject("PlayMode");
        BuildModeTests.Make<GameManager>("GameManager", g => SerializedFields.Set(g, "_relocatablePlayModeHierarchy", _hierarchy));
        var root = new GameObject("TableRoot");
        root.transform.SetParent(_hierarchy.transform, false);
        _mesh = new GameObject("table");
        _mesh.transform.SetParent(root.transform, false);
        // The mesh and its collider are one unit in x and z. The table root's scale therefore
        // equals the area size: a 20 x 15 area gives scale (20, 1, 15).
        _mesh.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1, 0, 1)) };
        _mesh.AddComponent<MeshRenderer>();
        _mesh.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
        _border = new GameObject("border");
        _border.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        var handle = new GameObject("handle");
        _handle = handle.AddComponent<BoxCollider>();
        handle.AddComponent<SimpleMovableController>();

        var marker = new GameObject("Corner");
        // The prefab starts inactive. Each named child below is stored in the matching serialized
        // field of the click-through.
        marker.SetActive(false);
        var click = marker.AddComponent<CornerMarkerClickThrough>();
        foreach (string part in new[] { "_effects", "_hoverIndicator", "_invalidIndicator" })
        {
            var p = new GameObject(part);
            p.transform.SetParent(marker.transform, false);
            SerializedFields.Set(click, part, p);
        }
        var changed = ScriptableObject.CreateInstance<GlobalEvent>();
        var response = new UnityEvent();
        response.AddListener(() => _playAreaChanged++);
        changed.RegisterEvent(response);
        Entity E(string name) { var e = ScriptableObject.CreateInstance<Entity>(); e.name = name; return e; }
        _ui = BuildModeTests.Make<TangoPlayspaceUI>("Playspace", ui =>
        {
            ui.PlayAreaChangedGlobalEvent = changed;
            // With MinPlayspaceXZ of (5, 0, 5), the preview corners are expected at ±5 from the
            // hit, giving the 10 x 10 minimum.
            BuildModeTests.Set(ui, "tablePlayspaceEntity", Tracked(_mesh), "tableVisibleBorderEntity", Tracked(_border),
                "bookHandleColliderEntity", Tracked(handle), "customizerBuildAreaPivotEntity", Tracked(new GameObject("pivot")),
                "brickSpawnerEntity", Tracked(new GameObject("spawner")), "playspaceCornerMarkerPrefab", marker,
                "EdgeInteractionPointPrefab", new GameObject("EdgeIcon"), "MinPlayspaceXZ", new Vector3(5, 0, 5),
                "BookColliders", new List<Collider> { book.AddComponent<BoxCollider>() },
                "_hideWhenShowingPlayspaceUI", new List<Entity> { E("hud"), E("hotbar") });
        });
        // One frame lets the created components start before any test step.
        EngineHost.Frame();
    }

    // The screen centre looks (nearly straight down, facing +z) at (x, z).
    private void LookAt(float x, float z)
    {
        // A small offset on z keeps the view direction from being exactly vertical.
        // Transform.LookAt with the default world up cannot fix a facing for a straight-down view,
        // so the offset leaves the camera facing +z.
        _camera.transform.position = new Vector3(x, 10, z - 0.01f);
        _camera.transform.LookAt(new Vector3(x, 0, z));
    }

    private static void Tap()
    {
        // The button is pressed in one frame and released in the next, so the UI sees both edges.
        EngineHost.SetMouseButton(0, true);
        EngineHost.Frame();
        EngineHost.SetMouseButton(0, false);
        EngineHost.Frame();
    }

    /// <summary>
    /// Reads a private instance field by name. A wrong name makes GetField return null, and
    /// GetValue then throws.
    /// </summary>
    private T Private<T>(string field) => (T)typeof(TangoPlayspaceUI)
        .GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(_ui);

    private List<GameObject> Markers => Private<List<GameObject>>("previewMarkers");

    private static void AssertNear(Vector3 expected, Vector3 actual, bool xzOnly = false)
    {
        // Copies the expected y so that only x and z are compared.
        if (xzOnly) actual.y = expected.y;
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    private void AssertCorners(params (float x, float z)[] expected)
    {
        // Positions are rounded to two decimals and sorted, so neither marker order nor float
        // noise matters.
        var actual = Markers.Select(m => (System.Math.Round(m.transform.position.x, 2), System.Math.Round(m.transform.position.z, 2))).OrderBy(p => p);
        Assert.Equal(expected.Select(p => ((double)p.x, (double)p.z)).OrderBy(p => p), actual);
    }

    private void AssertFinalized(Vector3 center, Vector3 boundsSize, int times, int icons)
    {
        // Eight frames let finalization finish before its results are checked.
        EngineHost.Frames(8);
        Assert.Equal(TangoPlayspaceUI.State.Finalized, _ui.state);
        Assert.True(_handle.enabled);
        AssertNear(center, AstarPath.active.astarData.recastGraph.forcedBoundsCenter, true);
        AssertNear(boundsSize, AstarPath.active.astarData.recastGraph.forcedBoundsSize);
        Assert.Equal(times, AstarPath.active.scanCount);
        Assert.Equal(times, _playAreaChanged);
        // Icons every 12.5 units along each edge, starting at its corner.
        GameObject[] shown = Private<List<GameObject>>("edgeInteractionPoints").Where(g => g.activeSelf).ToArray();
        Assert.Equal(icons, shown.Length);
        // Each visible icon must sit on a corner marker. Per the comment above, a 10 x 10 area
        // shows none and a 20 x 15 area shows four.
        Assert.All(shown, i => Assert.Contains(Markers, m => (m.transform.position - i.transform.position).magnitude < 0.01f));
        Assert.All(Markers, m => Assert.True(m.GetComponent<CornerMarkerClickThrough>().Effects.activeSelf));
    }

    [Fact]
    public void SetupPreviewsFinalizesAndReplacesACorner()
    {
        MakeScene();
        // Starting setup dismisses "hud" and "hotbar" in list order and disables the book handle
        // collider.
        _ui.StartPlayspaceSetup(fromClick: true);
        Assert.Equal(new[] { "dismiss hud", "dismiss hotbar" }, _canvases.Calls);
        Assert.False(_handle.enabled);
        _helloAR.PlanesHidden = true;

        // Preview: the minimum rectangle around the hit, the world moved onto its centre; one anchor is kept.
        EngineHost.Frame();
        Anchor firstAnchor = Private<Anchor>("anchorPoint");
        EngineHost.Frames(2);
        // No anchor exists after the first frame, and one exists two frames later.
        Assert.True(firstAnchor == null && Private<Anchor>("anchorPoint") != null);
        Assert.True(_helloAR.SearchingIconsShown);
        // Corners lie at ±5 around the hit (0, 20).
        AssertCorners((-5, 15), (-5, 25), (5, 15), (5, 25));
        AssertNear(new Vector3(0, 0, 20), _hierarchy.transform.position, true);
        Assert.Equal(TangoReticleUI.ReticleMode.HandFocus, TangoReticleUI.Instance.ReticleState);
        Tap(); // the opening click is eaten
        Assert.Equal(TangoPlayspaceUI.State.PreviewInitial, _ui.state);
        Tap();
        // The first finalize centres the area on (0, 20), scans once and shows no icons.
        AssertFinalized(new Vector3(0, 0, 20), new Vector3(25, 10, 25), 1, 0);
        Assert.False(_helloAR.SearchingIconsShown);

        // Corner (5, 15) dragged to (15, 10): the opposite corner stays, the centre follows.
        Markers.First(m => (m.transform.position - new Vector3(5, 0.025f, 15)).magnitude < 0.01f)
            .GetComponent<CornerMarkerClickThrough>().Click();
        Assert.Equal(TangoPlayspaceUI.State.ReplaceCorner, _ui.state);
        Tap(); // ends the corner click
        LookAt(15, 10);
        EngineHost.Frame();
        // The opposite corner (-5, 25) stays fixed. The area becomes x from -5 to 15 and z from 10
        // to 25, so its centre is (5, 17.5) and its size is 20 x 15.
        AssertCorners((-5, 10), (-5, 25), (15, 10), (15, 25));
        AssertNear(new Vector3(5, 0, 17.5f), _hierarchy.transform.position, true);
        AssertNear(new Vector3(20, 1, 15), _mesh.transform.parent.localScale);

        // Too small: clamped, flagged red, and neither placing nor leaving is allowed.
        LookAt(0, 20);
        EngineHost.Frame();
        // Aiming at (0, 20) with (-5, 25) fixed gives a 5 x 5 area, which is under the 10 x 10
        // minimum.
        Assert.True(_ui.UnderSize);
        Assert.Equal(Color.red, _border.GetComponent<MeshRenderer>().material.color);
        Tap();
        Tap();
        _ui.DepthPreviewOff();
        Assert.Equal(TangoPlayspaceUI.State.ReplaceCorner, _ui.state);
        // Neither taps nor DepthPreviewOff leave ReplaceCorner while under size, and the HUD is
        // not shown again.
        Assert.Equal(2, _canvases.Calls.Count);

        LookAt(15, 10);
        EngineHost.Frame();
        Assert.False(_ui.UnderSize);
        Tap();
        // The second finalize scans again, making two scans and two events, and shows four edge
        // icons.
        AssertFinalized(new Vector3(5, 0, 17.5f), new Vector3(40, 10, 32.5f), 2, 4);
        _ui.DepthPreviewOff();
        Assert.All(Markers, m => Assert.False(m.activeSelf));
        // DepthPreviewOff hides the markers and shows "hud" and "hotbar" again, in order.
        Assert.Equal(new[] { "show hud", "show hotbar" }, _canvases.Calls.TakeLast(2));

        // Plane tracking lost and found again leaves the area where it was.
        Session.HostPlanes[0].TrackingState = TrackingState.Paused;
        EngineHost.Frame();
        Session.HostPlanes[0].TrackingState = TrackingState.Tracking;
        EngineHost.Frame();
        // After pausing and resuming tracking, the table root keeps the finalized centre.
        AssertNear(new Vector3(5, 0, 17.5f), _mesh.transform.parent.position, true);
    }

    [Fact]
    public void CornerClickNeedsAFinishedAreaAndRotationWrapsWhileReplacing()
    {
        MakeScene();
        _ui.StartPlayspaceSetup();
        EngineHost.Frame();
        // Before the area is finalized, a corner click does not change the state.
        _ui.CornerClick(Markers[0]); // not finalized: ignored
        Assert.Equal(TangoPlayspaceUI.State.PreviewInitial, _ui.state);
        _ui.AdjustRotationIfActive(100); // no wrap while previewing
        EngineHost.Frame();
        // While previewing, a rotation of 100 is applied as given.
        Assert.Equal(100f, _hierarchy.transform.eulerAngles.y, 2);
        Tap();
        EngineHost.Frames(3);
        // Once finalized and not replacing, rotation adjustments are ignored.
        _ui.AdjustRotationIfActive(30); // finalized: ignored

        // Entering a corner replace wraps 100 into [-45, 45]: 10; +230 gives -30, then -40 gives 20.
        _ui.CornerClick(Markers[1]);
        Tap();
        // eulerAngles.y is reported in [0, 360), so the wrapped -30 is expected as 330.
        float[] steps = { 0, 230, -40 }, expected = { 10, 330, 20 };
        for (int i = 0; i < steps.Length; i++)
        {
            _ui.AdjustRotationIfActive(steps[i]);
            EngineHost.Frame();
            Assert.Equal(expected[i], _hierarchy.transform.eulerAngles.y, 2);
        }
    }
}
