/*
 * Tests the canvas stack: ManagedCanvas components keyed by an Entity, a CanvasManager reached
 * through Services.Locate<ICanvasManager>, and the transitions that animate canvases in and out.
 * Canvases are built inactive with their fields set, and the manager is given one frame before it
 * is used. The stack test drives ShowOnTop, ShowOnBottom, Dismiss, DismissAll and snapshots,
 * checking each canvas's Visibility, sorting order, mask and the top/not-top events collected in
 * _events, while EngineHost.RunFor advances animation time. Separate tests cover canvases skipped
 * for a missing or shared entity, and the three transition kinds on their own.
 */
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.Breathe.UI;
using RENNOTIA.Core;
using RENNOTIA.Entities;
using RENNOTIA.UserInterface;
using UnityEngine;
using Xunit;
using static RENNOTIA.UserInterface.ManagedCanvasVisibility;

public class CanvasTests : EngineTest
{
    /// <summary>
    /// Shared by every canvas in a test, so the order of entries shows the order in which top
    /// changes were announced across canvases.
    /// </summary>
    private readonly List<string> _events = new List<string>();

    // A canvas root with a Canvas, an EntityReference (when entity is given) and one
    // CurveScaleAnimation of 0.5 s scaling its "Content" child.
    private ManagedCanvas MakeCanvas(string name, Entity entity, bool transparent = false)
    {
        // The root stays inactive until its fields and listeners are set, then is activated.
        var go = new GameObject(name);
        go.SetActive(false);
        var content = new GameObject("Content");
        content.transform.SetParent(go.transform);
        // The Mask helper reads this RectMask2D; the stack test expects it enabled exactly when
        // the canvas is drawn.
        content.AddComponent<UnityEngine.UI.RectMask2D>();
        var curve = content.AddComponent<CurveScaleAnimation>();
        curve.scaleTransform = content.transform;
        curve.animationDuration = 0.5f;
        var canvas = go.AddComponent<ManagedCanvas>();
        SerializedFields.Set(canvas, "_canvas", go.AddComponent<Canvas>());
        SerializedFields.Set(canvas, "_transparent", transparent);
        SerializedFields.Set(canvas, "_transitions", new ManagedTransition[] { curve });
        canvas.OnBecomingTop.AddListener(() => _events.Add(name + " top"));
        canvas.OnLosingTop.AddListener(() => _events.Add(name + " not top"));
        if (entity != null)
        {
            EntitiesTests.MakeEntityReference(go, entity);
        }
        go.SetActive(true);
        return canvas;
    }

    private static Entity MakeEntity(string name)
    {
        var entity = ScriptableObject.CreateInstance<Entity>();
        entity.name = name;
        return entity;
    }

    private static void AssertStates(ManagedCanvas a, ManagedCanvas b, ManagedCanvas c, params ManagedCanvasVisibility[] expected)
    {
        Assert.Equal(expected, new[] { a.Visibility, b.Visibility, c.Visibility });
    }

    /// <summary>
    /// Content is the only child, so child 0 is the transform the curve scales.
    /// </summary>
    private static float Scale(ManagedCanvas canvas) => canvas.transform.GetChild(0).localScale.x;
    /// <summary>
    /// Passing true also finds the mask on an inactive object.
    /// </summary>
    private static bool Mask(ManagedCanvas canvas) => canvas.GetComponentInChildren<UnityEngine.UI.RectMask2D>(true).enabled;

    [Fact]
    public void CanvasStackShowsDismissesAndOccludes()
    {
        EntitiesTests.MakeTracker();
        Entity eA = MakeEntity("A"), eB = MakeEntity("B"), eC = MakeEntity("C");
        ManagedCanvas a = MakeCanvas("A", eA), b = MakeCanvas("B", eB), c = MakeCanvas("C", eC, transparent: true);
        var manager = new GameObject("CanvasManager").AddComponent<CanvasManager>();
        // After one frame the manager is the ICanvasManager service and every canvas is Out, with
        // Canvas and mask disabled.
        EngineHost.Frame();
        ICanvasManager service = Services.Locate<ICanvasManager>();
        Assert.Same(manager, service);
        AssertStates(a, b, c, Out, Out, Out);
        Assert.False(a.Canvas.enabled);
        Assert.False(Mask(a));

        // The first canvas on an empty stack snaps in.
        service.ShowOnTop(eA);
        Assert.Equal(In, a.Visibility);
        Assert.True(a.Canvas.enabled && Mask(a));
        Assert.Same(eA, manager.Top);

        // The next one animates in over the old top, which is hidden once it is covered.
        service.ShowOnTop(eB);
        Assert.Equal(OutToIn, b.Visibility);
        Assert.True(manager.IsTop(eA));
        EngineHost.RunFor(0.25f);
        Assert.InRange(Scale(b), 0.3f, 0.7f);
        Assert.Equal(In, a.Visibility);
        EngineHost.RunFor(0.3f);
        Assert.Equal(In, b.Visibility);
        Assert.Equal(1f, Scale(b));
        Assert.Equal(Out, a.Visibility);
        Assert.True(manager.IsTop(eB));
        Assert.Equal(new[] { "A top", "A not top", "B top" }, _events);

        // The settled top moved under the stack is hidden under the opaque canvas now on top.
        manager.ShowOnBottom(b);
        AssertStates(a, b, c, In, Out, Out);
        manager.ShowOnBottom(a);
        AssertStates(a, b, c, Out, In, Out);
        Assert.Equal(new[] { "B not top", "A top", "A not top", "B top" }, _events.Skip(3));

        // A transparent top keeps the canvas under it drawn.
        manager.ShowOnTop(c);
        EngineHost.RunFor(0.6f);
        AssertStates(a, b, c, Out, In, In);
        Assert.Equal(new[] { 0, 1, 2 }, new[] { a.SortingOrder, b.SortingOrder, c.SortingOrder });
        List<ManagedCanvas> snapshot = manager.GetSnapshot();
        Assert.Equal(new[] { a, b, c }, snapshot);

        // ShowOnBottom moves a canvas under the stack; hidden under the opaque B.
        manager.ShowOnBottom(eC);
        Assert.Equal(new[] { 1, 2, 0 }, new[] { a.SortingOrder, b.SortingOrder, c.SortingOrder });
        Assert.True(manager.IsTop(eB));
        Assert.Equal(Out, c.Visibility);

        // Dismissing the top animates it out; the one under it comes back at once.
        service.Dismiss(eB);
        Assert.Equal(InToOut, b.Visibility);
        Assert.Equal(In, a.Visibility);
        Assert.False(manager.IsShown(eB));
        EngineHost.RunFor(0.6f);
        Assert.Equal(Out, b.Visibility);
        Assert.False(b.Canvas.enabled || Mask(b));
        Assert.Same(eA, manager.Top);

        manager.DismissAll();
        EngineHost.RunFor(0.6f);
        Assert.Null(manager.Top);
        AssertStates(a, b, c, Out, Out, Out);

        // Loading the snapshot rebuilds the stack in order.
        manager.LoadSnapshot(snapshot);
        EngineHost.RunFor(0.6f);
        Assert.Equal(snapshot, manager.GetSnapshot());
        Assert.Same(eC, manager.Top);
        AssertStates(a, b, c, Out, In, In);

        // Dismissing a canvas under the top uncovers the one below it.
        manager.Dismiss(b);
        EngineHost.RunFor(0.6f);
        AssertStates(a, b, c, In, Out, In);
        Assert.Same(eC, manager.Top);
        Assert.Equal("C top", _events.Last());
    }

    [Fact]
    public void CanvasWithoutEntityOrWithDuplicateEntityIsSkipped()
    {
        EntitiesTests.MakeTracker();
        Entity shared = MakeEntity("Shared");
        // Duplicate uses First's entity and Loose has none; after the manager's first frame both
        // are reported as errors and stay Unknown, and ShowOnTop on the shared entity shows First
        // only.
        ManagedCanvas first = MakeCanvas("First", shared), duplicate = MakeCanvas("Duplicate", shared);
        ManagedCanvas loose = MakeCanvas("Loose", null);
        var manager = new GameObject("CanvasManager").AddComponent<CanvasManager>();
        EngineHost.Frame();

        string[] errors = EngineHost.Logs.Where(l => l.Key == LogType.Error).Select(l => l.Value).ToArray();
        Assert.Contains(errors, e => e.Contains("Loose lacks a EntityReference"));
        Assert.Contains(errors, e => e.Contains("Duplicate shares the Entity key Shared with First"));
        Assert.Equal(Unknown, loose.Visibility);

        manager.ShowOnTop(shared);
        Assert.Equal(In, first.Visibility);
        Assert.Equal(Unknown, duplicate.Visibility);

        manager.Dismiss(MakeEntity("Unknown"));
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Error && l.Value.Contains("Unable to find a ManagedCanvas for Entity Unknown"));
    }

    [Fact]
    public void TransitionsAnimateOverFramesAndComplete()
    {
        var go = new GameObject("Panel");
        Transform mover = new GameObject("Mover").transform, scaler = new GameObject("Scaler").transform;
        mover.localPosition = new Vector3(1f, 0f, 0f);
        scaler.localScale = Vector3.one * 2f;
        var curve = go.AddComponent<CurveScaleAnimation>();
        curve.moveTransform = mover;
        curve.scaleTransform = scaler;
        curve.fadeGroup = go.AddComponent<CanvasGroup>();
        curve.moveStrength = 3f;
        curve.animationDuration = 0.5f;
        int completed = 0;

        // Unset curves read linearly: out is moved by moveStrength, scaled to zero and transparent.
        curve.TransitionIn(t => completed++);
        Assert.Equal(ManagedTransitionState.TransitioningIn, curve.State);
        Assert.Equal(new Vector3(1f, 3f, 0f), mover.localPosition);
        Assert.Equal(0f, scaler.localScale.x);
        Assert.False(curve.fadeGroup.interactable);
        EngineHost.RunFor(0.25f);
        Assert.InRange(scaler.localScale.x, 0.8f, 1.2f);
        Assert.InRange(curve.fadeGroup.alpha, 0.4f, 0.6f);
        Assert.Equal(0, completed);
        EngineHost.RunFor(0.3f);
        Assert.Equal(1, completed);
        Assert.Equal(ManagedTransitionState.In, curve.State);
        Assert.Equal(new Vector3(1f, 0f, 0f), mover.localPosition);
        Assert.Equal(2f, scaler.localScale.x);
        Assert.Equal(1f, curve.fadeGroup.alpha);
        Assert.True(curve.fadeGroup.interactable);

        // A snap stops the running animation and its callback.
        curve.TransitionOut(t => completed++);
        EngineHost.RunFor(0.25f);
        curve.SnapIn();
        EngineHost.RunFor(0.3f);
        Assert.Equal(1, completed);
        Assert.Equal(2f, scaler.localScale.x);

        // Every child scales out and back in to its original scale times the curve's end value.
        Transform small = new GameObject("Small").transform, big = new GameObject("Big").transform;
        small.localScale = Vector3.one * 0.5f;
        var children = go.AddComponent<ScaleChildrenTransition>();
        children.scaleTransform = new[] { small, big };
        // With the curve ending at 2, each child's end scale is its original times 2, so 0.5
        // becomes 1 and 1 becomes 2; fully out, the start value 0 gives scale 0.
        children.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 2f));
        children.animationDuration = 0.5f;
        children.TransitionOut(null);
        EngineHost.RunFor(0.55f);
        Assert.Equal(ManagedTransitionState.Out, children.State);
        Assert.Equal(0f, big.localScale.x);
        children.TransitionIn(t => completed++);
        EngineHost.RunFor(0.55f);
        Assert.Equal(2, completed);
        Assert.Equal(new[] { 1f, 2f }, new[] { small.localScale.x, big.localScale.x });

        // The animator transition sets its trigger and completes after the state length plus 0.1 s.
        var animator = go.AddComponent<Animator>();
        animator.stateLength = 0.5f;
        var animated = go.AddComponent<AnimatorBasedTransition>();
        SerializedFields.Set(animated, "_animator", animator);
        animated.TransitionIn(t => completed++);
        Assert.Equal(new[] { "TransitionIn" }, animator.setTriggers);
        // Completion is due at 0.5 + 0.1 = 0.6 s, so at 0.5 s the count is still 2 and at 0.65 s
        // it is 3, with the animator disabled once done.
        EngineHost.RunFor(0.5f);
        Assert.Equal(2, completed);
        Assert.True(animator.enabled);
        EngineHost.RunFor(0.15f);
        Assert.Equal(3, completed);
        Assert.False(animator.enabled);
        // After SnapOut the recorded triggers hold only "SnapOut" and the state is Out at once.
        animated.SnapOut();
        Assert.Equal(new[] { "SnapOut" }, animator.setTriggers);
        Assert.Equal(ManagedTransitionState.Out, animated.State);
    }
}
