/*
 * Drives the pointer components frame by frame through the engine host and checks what they
 * visibly do: hover, click and drag events on an interactable, beam end points, cursor placement,
 * animator triggers, sprites and reticle states. Most tests first call RegisterUIConfig, then
 * build targets with Box and Interactable and a pointer with Pointer, which adds a LineRenderer
 * and an all-layers mask. Interactables route their HoverChanged, ClickChanged and FullClick
 * events into the instance fields, and xUnit creates those anew for each test, so every test
 * starts with empty records. Timing is checked by advancing simulated time with Frame and RunFor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Pointer;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.Prototype.VFX;
using RENNOTIA.Core;
using RENNOTIA.Frostbound.Audio;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Test double: counts what PointerInteractable's virtual hooks receive.
public class CountingInteractable : PointerInteractable
{
    /// <summary>
    /// Incremented on each OnInteractDelta call; the drag test reads it to see whether turning the
    /// pointer reached the interactable as a drag, and that the delta came exactly once.
    /// </summary>
    public int Drags;
    /// <summary>
    /// Incremented on each OnPrimaryButtonPressed call, which the enabled-only test triggers
    /// through UIConfig's action button event.
    /// </summary>
    public int PrimaryPresses;

    public override void OnInteractDelta(InteractionPointer pointer, RaycastHit lastHit)
    {
        Drags++;
    }

    protected override void OnPrimaryButtonPressed()
    {
        PrimaryPresses++;
    }
}

// InteractionPointer and its interactables, PointerFeedback, PointerLocator and Reticle.
public class PointerTests : EngineTest
{
    /// <summary>
    /// Binding flags for reflection into private instance fields, used to fill UIConfig's events
    /// and to switch on PointerFeedback's FPS display.
    /// </summary>
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Each HoverChanged value in order, so a hover followed by a miss reads true, false.
    /// </summary>
    private readonly List<bool> _hovers = new List<bool>();
    /// <summary>
    /// Each ClickChanged value in order; one press and release appends true, then false.
    /// </summary>
    private readonly List<bool> _clicks = new List<bool>();
    /// <summary>
    /// Count of FullClick events; the hover test expects one from a 0.2 s press and none from a 0.3
    /// s press.
    /// </summary>
    private int _fullClicks;

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares the squared distance with 1e-4, so vectors pass when they lie within 0.01 units
        // of each other, which absorbs float error from rotations and raycasts.
        Assert.True((expected - actual).sqrMagnitude < 1e-4f, "expected " + expected + " got " + actual);
    }

    // UIConfig caches its instance across tests, so the cache is emptied before registering.
    private static UIConfig RegisterUIConfig()
    {
        typeof(UIConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var config = ScriptableObject.CreateInstance<UIConfig>();
        // Gives each of these private event fields its own GlobalEvent, so the action button event
        // that a test raises is a live object, separate from the other three.
        foreach (string field in new[] { "actionButtonPressedEvent", "_paintBrickPressedEvent", "_controllerModePaintEvent", "_controllerModeLaserEvent" })
        {
            typeof(UIConfig).GetField(field, Private).SetValue(config, ScriptableObject.CreateInstance<GlobalEvent>());
        }
        // Registered under the UIConfig resource name so that lookups made by the code under test
        // return this configured instance.
        EngineHost.RegisterResource("UIConfig", config);
        return config;
    }

    private static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        // The collider is centred on the position, so a box at z 10 with depth 1 has its front
        // face at z 9.5, where the tests expect hits from a pointer at the origin.
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    // A box with an interactable whose events are recorded, and an inactive hover cursor under it.
    private CountingInteractable Interactable(Vector3 position, Vector3 size)
    {
        GameObject go = Box("target", position, size);
        var cursor = new GameObject("cursor");
        cursor.transform.SetParent(go.transform, false);
        cursor.AddComponent<HoverCursor>();
        // The cursor starts inactive so the hover test can see a hover switch it on and a miss
        // switch it off again.
        cursor.SetActive(false);
        var pi = go.AddComponent<CountingInteractable>();
        // Each event gets a new instance whose listener appends to or counts in this test's
        // records; every interactable that one test makes shares those records.
        pi.HoverChanged = new UnityBoolEvent();
        pi.HoverChanged.AddListener(_hovers.Add);
        pi.ClickChanged = new UnityBoolEvent();
        pi.ClickChanged.AddListener(_clicks.Add);
        pi.FullClick = new PointerInteractableUnityEvent();
        pi.FullClick.AddListener(p => _fullClicks++);
        return pi;
    }

    private static T Pointer<T>(Vector3 position) where T : InteractionPointer
    {
        var go = new GameObject("pointer");
        go.transform.position = position;
        var pointer = go.AddComponent<T>();
        // The LineRenderer is the beam whose two end points Line reads back.
        pointer.Pointer = go.AddComponent<LineRenderer>();
        // A value of -1 sets every bit, so raycasts consider colliders on all layers.
        pointer.RaycastMask.value = -1;
        return pointer;
    }

    private static Vector3[] Line(InteractionPointer pointer)
    {
        // Index 0 is the start of the beam at the pointer; index 1 is its end, at the hit or at
        // full range.
        return new[] { pointer.Pointer.GetPosition(0), pointer.Pointer.GetPosition(1) };
    }

    [Fact]
    public void InteractionPointer_HoversClicksAndDrags()
    {
        RegisterUIConfig();
        new GameObject("input").AddComponent<TangoInputListener>();
        CountingInteractable target = Interactable(new Vector3(0f, 0f, 10f), new Vector3(4f, 4f, 1f));
        GameObject cursor = target.transform.GetChild(0).gameObject;
        var pointer = Pointer<InteractionPointer>(Vector3.zero);

        // With identity rotation the pointer looks along +z from the origin and hits the target's
        // front face at z 9.5; the hover cursor moves there with its up axis along the face
        // normal, which is back (-z).
        EngineHost.Frame();
        Assert.True(target.IsHovered);
        Assert.Equal(new[] { true }, _hovers);
        Assert.True(cursor.activeSelf);
        Near(new Vector3(0f, 0f, 9.5f), cursor.transform.position);
        Near(Vector3.back, cursor.transform.up);
        Near(Vector3.zero, Line(pointer)[0]);
        Near(new Vector3(0f, 0f, 9.5f), Line(pointer)[1]);

        // Down and up within ClickDuration is a full click; a slow one is not.
        pointer.SetClick(true);
        // The 0.2 s press adds one full click, while the following 0.3 s press only appends to the
        // click record, so the click duration lies between 0.2 and 0.3 s.
        EngineHost.RunFor(0.2f);
        pointer.SetClick(false);
        pointer.SetClick(true);
        EngineHost.RunFor(0.3f);
        pointer.SetClick(false);
        Assert.Equal(new[] { true, false, true, false }, _clicks);
        Assert.Equal(1, _fullClicks);

        // Turning past PointerSelectionThreshold (3 degrees) with the button down drags; the
        // pressed object gets the delta (once, though it is also hovered).
        pointer.SetClick(true);
        // At 2 degrees the ray meets z 10 about 0.35 units off centre, still on the 4-unit-wide
        // box, but the turn is below the threshold, so no drag is reported.
        pointer.transform.rotation = Quaternion.Euler(0f, 2f, 0f);
        EngineHost.Frame();
        Assert.Equal(0, target.Drags);
        // At 4 degrees the ray lands about 0.7 units off centre, still on the box, and the turn
        // now passes the threshold, giving exactly one OnInteractDelta call.
        pointer.transform.rotation = Quaternion.Euler(0f, 4f, 0f);
        EngineHost.Frame();
        Assert.Equal(1, target.Drags);
        pointer.SetClick(false);

        // A miss unhovers and draws the line to MaxDistance.
        pointer.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // Euler(0, 90, 0) turns forward into +x, where nothing is hit, so the line ends 500 units
        // out along +x and the hover record gets false.
        EngineHost.Frame();
        Assert.False(cursor.activeSelf);
        Assert.Equal(new[] { true, false }, _hovers);
        Near(new Vector3(500f, 0f, 0f), Line(pointer)[1]);
    }

    [Fact]
    public void PointerInteractable_GetsUIConfigButtonOnlyWhileEnabled()
    {
        UIConfig config = RegisterUIConfig();
        CountingInteractable target = Interactable(Vector3.zero, Vector3.one);

        // The first raise reaches the enabled interactable; after it is disabled the second raise
        // must not, so the count stays 1.
        config.ActionButtonPressedEvent.Raise();
        target.enabled = false;
        config.ActionButtonPressedEvent.Raise();
        Assert.Equal(1, target.PrimaryPresses);
    }

    [Fact]
    public void InteractionPointer_HitWithoutInteractable_WarnsOnHoverThrowsOnClick()
    {
        RegisterUIConfig();
        new GameObject("input").AddComponent<TangoInputListener>();
        // The wall has a collider but no PointerInteractable; hovering it only logs a warning,
        // while pressing on it throws.
        Box("wall", new Vector3(0f, 0f, 10f), Vector3.one);
        var pointer = Pointer<InteractionPointer>(Vector3.zero);

        EngineHost.Frame();
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.StartsWith("wall.wall Hit Pointer layer object that does not have a PointerInteractable component."));
        // Assert.Throws demands exactly the Exception type, not a subclass.
        Assert.Throws<Exception>(() => pointer.SetClick(true));
    }

    [Fact]
    public void InteractionPointer_LeavesTheTouchHeldObjectAlone()
    {
        RegisterUIConfig();
        new GameObject("listener").AddComponent<TangoInputListener>();
        CountingInteractable target = Interactable(new Vector3(0f, 0f, 10f), Vector3.one);
        // The input controller points at the front face, the interaction pointer at the left face.
        var input = new GameObject("input").AddComponent<InputController>();
        // The input controller sits at the origin looking along +z and hits the front face at (0,
        // 0, 9.5); the pointer at (-10, 0, 10) turned to +x hits the left face at (-0.5, 0, 10),
        // and while there is no touch the pointer's hit is the one stored.
        input.SetActive(true);
        var pointer = Pointer<InteractionPointer>(new Vector3(-10f, 0f, 10f));
        pointer.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        EngineHost.Frame();
        Near(new Vector3(-0.5f, 0f, 10f), target.GetLastHitPosition());

        // A touch presses what the input controller points at and holds it.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Began });
        // Once the touch begins, the listener holds the target and the stored hit becomes the
        // controller's front-face point, which the pointer then leaves alone while the target is
        // held.
        EngineHost.Frame();
        Assert.Same(target, TangoInputListener.Instance.CurrentInteractable);
        Assert.Equal(new[] { true }, _clicks);
        Near(new Vector3(0f, 0f, 9.5f), target.GetLastHitPosition());

        // Lifting the finger releases it (a full click) and the pointer moves it again.
        EngineHost.SetTouches();
        EngineHost.Frame();
        Assert.Null(TangoInputListener.Instance.CurrentInteractable);
        Assert.Equal(1, _fullClicks);
        Near(new Vector3(-0.5f, 0f, 10f), target.GetLastHitPosition());
    }

    [Fact]
    public void OffsetInteractionPointer_AimsBelowForwardAndTurnsItsParentHalfway()
    {
        RegisterUIConfig();
        var shoulder = new GameObject("shoulder").transform;
        var elbow = new GameObject("elbow").transform;
        elbow.position = new Vector3(0.2f, -0.3f, 0f);
        // The pointer is built at the origin; the first frame is expected to reparent it under the
        // right shoulder and move it to the right elbow at (0.2, -0.3, 0).
        var pointer = Pointer<OffsetInteractionPointer>(Vector3.zero);
        pointer.Hand = OffsetInteractionPointer.Handed.Right;
        pointer.RightElbow = elbow;
        pointer.RightShoulder = shoulder;
        // PointerOffset (12) degrees below the pointer's forward, 10 units away.
        Vector3 aim = Quaternion.Euler(12f, 0f, 0f) * Vector3.forward;
        // A positive rotation about x tips forward downward, so aim is about (0, -0.21, 0.98), and
        // the small target sits 10 units from the elbow along it.
        CountingInteractable target = Interactable(elbow.position + aim * 10f, new Vector3(0.3f, 0.3f, 0.3f));

        EngineHost.Frame();
        Assert.Same(shoulder, pointer.transform.parent);
        Near(elbow.position, pointer.transform.position);
        Assert.True(target.IsHovered);

        // A local yaw of 40 degrees on the pointer is expected to turn its shoulder parent by half
        // that, 20 degrees, within 0.01 degree.
        pointer.transform.localRotation = Quaternion.Euler(0f, 40f, 0f);
        EngineHost.Frame();
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 20f, 0f), shoulder.localRotation) < 0.01f);
    }

    private static (PointerFeedback, Animator, InputController, GameObject) Feedback()
    {
        RegisterUIConfig();
        var input = new GameObject("input").AddComponent<InputController>();
        input.ZapVisual = new GameObject("zap");
        input.ZapVisual.SetActive(false);
        var go = new GameObject("feedback");
        go.AddComponent<AudioPlayer>();
        var feedback = go.AddComponent<PointerFeedback>();
        feedback.TouchAnimator = go.AddComponent<Animator>();
        feedback.FPS = new GameObject("fps").AddComponent<TextMesh>();
        feedback.AppSprite = go.AddComponent<SpriteRenderer>();
        feedback.AppOn = new Sprite();
        feedback.AppOff = new Sprite();
        return (feedback, feedback.TouchAnimator, input, input.ZapVisual);
    }

    [Fact]
    public void PointerFeedback_TriggersAndDelays()
    {
        var (feedback, animator, input, zap) = Feedback();
        EngineHost.Frame();

        // Laser mode: a click plays the laser SFX and zaps.
        feedback.TouchDown();
        feedback.ClickDown();
        // Here setTriggers holds only clickDown, although touchDown was fired first; triggerLog
        // keeps every trigger in the order it was fired.
        Assert.Equal(new[] { "clickDown" }, animator.setTriggers);
        Assert.Contains(EngineHost.Logs, l => l.Value.StartsWith("AudioPlayer feedback plays"));
        Assert.True(zap.activeSelf);

        // A click up with the finger still down gives touchDown back 0.2 s later.
        feedback.ClickUp();
        Assert.Equal(new[] { "touchDown", "clickDown", "clickUp" }, animator.triggerLog);
        // At 0.15 s the delayed touchDown has not fired; by 0.25 s it has, 0.2 s after the click
        // up, and the zap visual is off.
        EngineHost.RunFor(0.15f);
        Assert.Equal(3, animator.triggerLog.Count);
        EngineHost.RunFor(0.1f);
        Assert.Equal("touchDown", animator.triggerLog[3]);
        Assert.False(zap.activeSelf);

        // The first touch up after a click waits 0.1 s; a later one is at once.
        feedback.TouchUp();
        // The first TouchUp adds nothing at once, and touchUp arrives 0.1 s later as the fifth
        // entry; the second TouchUp adds its entry immediately, bringing the log to six.
        Assert.Equal(4, animator.triggerLog.Count);
        EngineHost.RunFor(0.1f);
        Assert.Equal("touchUp", animator.triggerLog[4]);
        feedback.TouchUp();
        Assert.Equal(6, animator.triggerLog.Count);

        // Paint mode clicks make no laser sound.
        int logs = EngineHost.Logs.Count;
        // Only log entries written after this point are searched, so earlier laser sounds do not
        // count.
        input.SetControllerMode(InputController.ControllerMode.PAINT);
        feedback.ClickDown();
        Assert.DoesNotContain(EngineHost.Logs.GetRange(logs, EngineHost.Logs.Count - logs), l => l.Value.StartsWith("AudioPlayer"));

        // AppButtonDown and AppButtonUp swap the sprite renderer between the on and off sprites.
        feedback.AppButtonDown();
        Assert.Same(feedback.AppOn, feedback.AppSprite.sprite);
        feedback.AppButtonUp();
        Assert.Same(feedback.AppOff, feedback.AppSprite.sprite);

        // After a quick tap (finger lifted right after the click up) touchDown is not given back.
        feedback.TouchDown();
        feedback.ClickUp();
        feedback.TouchUp();
        // 0.3 s outlasts both the 0.1 s and the 0.2 s delays, so a pending touchDown would already
        // be logged after touchUp.
        EngineHost.RunFor(0.3f);
        Assert.Equal("touchUp", animator.triggerLog[^1]);
    }

    [Fact]
    public void PointerFeedback_ShowsFpsOnlyWhenAsked()
    {
        var (feedback, _, _, _) = Feedback();
        // Without the private flag set, the FPS text object is switched off after the first frame.
        EngineHost.Frame();
        Assert.False(feedback.FPS.gameObject.activeSelf);

        var (shown, _, _, _) = Feedback();
        // The flag is set on a second, separate feedback built by another Feedback call.
        typeof(PointerFeedback).GetField("_showFPS", Private).SetValue(shown, true);
        // 5 frames of 0.125 s pass the 0.5 s window: 8 fps, in the second window too.
        EngineHost.RunFor(1.25f, 0.125f);
        Assert.True(shown.FPS.gameObject.activeSelf);
        Assert.Equal("8", shown.FPS.text);
    }

    [Fact]
    public void PointerLocator_MovesVisualToHit()
    {
        // Adding the component creates its visual, named as asserted below; this test registers no
        // UIConfig.
        var locator = new GameObject("locator").AddComponent<PointerLocator>();
        locator.RaycastMask.value = -1;
        Assert.Equal("invisible pointer transform", locator.LocatorVisual.name);
        Box("floor", new Vector3(0f, 0f, 10f), Vector3.one);

        // The locator at the origin looks along +z, and its visual moves to the box's front face
        // at z 9.5.
        EngineHost.Frame();
        Near(new Vector3(0f, 0f, 9.5f), locator.LocatorVisual.transform.position);

        // A miss leaves it where it was.
        locator.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        EngineHost.Frame();
        Near(new Vector3(0f, 0f, 9.5f), locator.LocatorVisual.transform.position);
    }

    private static Reticle MakeReticle(out InputController input)
    {
        RegisterUIConfig();
        input = new GameObject("input").AddComponent<InputController>();
        new GameObject("reticleUI").AddComponent<TangoReticleUI>();
        new GameObject("paintButton").AddComponent<PaintButtonUI>();
        var reticle = new GameObject("reticle").AddComponent<Reticle>();
        reticle.ReticleAnimator = reticle.gameObject.AddComponent<Animator>();
        reticle.LaserReticlePoof = new GameObject("poof");
        return reticle;
    }

    /// <summary>
    /// Each row pairs a controller mode with the reticle UI states it expects on focus, while held
    /// and when idle: laser uses the hand states, paint the paint states.
    /// </summary>
    [Theory]
    [InlineData(InputController.ControllerMode.LASER, TangoReticleUI.ReticleMode.HandHover, TangoReticleUI.ReticleMode.HandFocus, TangoReticleUI.ReticleMode.HandIdle)]
    [InlineData(InputController.ControllerMode.PAINT, TangoReticleUI.ReticleMode.PaintHover, TangoReticleUI.ReticleMode.PaintOn, TangoReticleUI.ReticleMode.PaintIdle)]
    public void Reticle_StatesDriveTangoReticleByMode(InputController.ControllerMode mode, TangoReticleUI.ReticleMode hover, TangoReticleUI.ReticleMode held, TangoReticleUI.ReticleMode idle)
    {
        Reticle reticle = MakeReticle(out InputController input);
        input.SetControllerMode(mode);
        TangoReticleUI ui = TangoReticleUI.Instance;

        reticle.OnFocus();
        Assert.Equal(hover, ui.ReticleState);
        reticle.OnHeld();
        Assert.Equal(held, ui.ReticleState);
        Assert.Equal(Reticle.ReticleState.Held, reticle.rstate);
        // A focus while held neither changes the held look nor fires a trigger, so the animator
        // log holds four triggers for five calls.
        reticle.OnFocus();
        Assert.Equal(held, ui.ReticleState);
        reticle.OffHeld();
        Assert.Equal(idle, ui.ReticleState);
        reticle.OffFocus();
        Assert.Equal(new[] { "onFocus", "onHeld", "offHeld", "offFocus" }, reticle.ReticleAnimator.triggerLog);

        // After laser the reticle counts as focused: OnFocus is ignored until OffFocus.
        reticle.OnLaser();
        // Laser followed by an unmatched OnFocus leaves the UI idle; only after OffFocus does a
        // new OnFocus show hover again.
        reticle.OffLaser();
        reticle.OnFocus();
        Assert.Equal(idle, ui.ReticleState);
        reticle.OffFocus();
        reticle.OnFocus();
        Assert.Equal(hover, ui.ReticleState);

        // Laser straight from Held leaves the held look; leaving laser returns to Normal.
        reticle.OnHeld();
        reticle.OnLaser();
        Assert.Equal(Reticle.ReticleState.Laser, reticle.rstate);
        Assert.Equal(held, ui.ReticleState);
        reticle.OffLaser();
        Assert.Equal(Reticle.ReticleState.Normal, reticle.rstate);
    }

    [Fact]
    public void Reticle_PaintIdleKeepsAPaintOnButton()
    {
        Reticle reticle = MakeReticle(out InputController input);
        input.SetControllerMode(InputController.ControllerMode.PAINT);
        PaintButtonUI button = PaintButtonUI.Instance;

        // Hover then idle moves the button from PaintHover to PaintIdle, but a button already in
        // PaintOn stays PaintOn when the reticle goes idle.
        reticle.PaintButtonHover();
        Assert.Equal(PaintButtonUI.PaintButtonMode.PaintHover, button.PaintButtonState);
        reticle.TangoReticleSetIdle();
        Assert.Equal(PaintButtonUI.PaintButtonMode.PaintIdle, button.PaintButtonState);
        button.PaintButtonState = PaintButtonUI.PaintButtonMode.PaintOn;
        reticle.TangoReticleSetIdle();
        Assert.Equal(PaintButtonUI.PaintButtonMode.PaintOn, button.PaintButtonState);
    }

    [Fact]
    public void Reticle_LaserPoofShowsForOneSecondFromTheLastPoof()
    {
        Reticle reticle = MakeReticle(out _);
        // The poof is expected at the reticle's position, (1, 2, 3), and detached from any parent.
        reticle.transform.position = new Vector3(1f, 2f, 3f);
        GameObject poof = reticle.LaserReticlePoof;

        reticle.FXReticlePoof();
        Assert.True(poof.activeSelf);
        Assert.Null(poof.transform.parent);
        Near(new Vector3(1f, 2f, 3f), poof.transform.position);

        // The second poof at 0.6 s restarts the one second: at 1.2 s, 0.6 s after it, the poof is
        // still on, and at 1.7 s, 1.1 s after it, it is off.
        EngineHost.RunFor(0.6f);
        reticle.FXReticlePoof();
        EngineHost.RunFor(0.6f);
        Assert.True(poof.activeSelf);
        EngineHost.RunFor(0.5f);
        Assert.False(poof.activeSelf);

        // An inactive reticle shows no poof.
        reticle.gameObject.SetActive(false);
        // The poof has already timed out; a call on the inactive reticle leaves it off.
        reticle.FXReticlePoof();
        Assert.False(poof.activeSelf);
    }
}
