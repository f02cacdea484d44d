/*
 * Exercises the visual and feedback components one at a time: brick placement effects and shake,
 * callouts flying to the book, sculpture pictures, counters, the book, paint slosh, trails,
 * vantage points, version text and debug info. Scenes are built from small helpers: Add for a bare
 * component, Child for a parented object with a chosen active state, and Make and Set through the
 * static imports. Time is then advanced with Frame, Frames and RunFor. Most timing checks bracket
 * the moment an effect turns on or off between two readings.
 */
using System.Linq;
using LanleVan.Framework.Utility;
using LEGO;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Prototype.BRAINz;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.Prototype.UI;
using RENNOTIA.BriviRex.Prototype.VFX;
using RENNOTIA.BriviRex.UI;
using RENNOTIA.BriviRex.VFX;
using RENNOTIA.Frostbound.Audio;
using RENNOTIA.Frostbound.Core;
using RENNOTIA.StateGraph.Nodes;
using UnityEngine;
using Xunit;
using static BuildModeTests;
using static UnityEngine.EngineHost;

/// <summary>
/// A concrete subclass, because TMP_Text is abstract and cannot be added as a component itself.
/// </summary>
public class CounterLabel : TMPro.TMP_Text { }

// The visual components.
public class VisualTests : EngineTest
{
    /// <summary>
    /// True when the points lie less than 0.001 units apart.
    /// </summary>
    private static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    private static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the local transform, so the child starts at its parent's origin; a
        // null parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // BrickEffectsHelper: the effects go on the bottom diagonal more across the view.
    [Theory]
    [InlineData(10f, 2f)]
    [InlineData(-10f, -2f)]
    public void PlacedBrickShakesAndGetsEffectsFacingTheViewer(float pointerX, float cornerX)
    {
        // The viewer sits at (pointerX, 5, -10), to the right or left of the brick and in front of
        // it.
        Make<InputController>("Input").transform.position = new Vector3(pointerX, 5, -10);
        var fx = Add<BrickEffectsHelper>("Fx");
        fx.fx_placeBlockPrefab = Add<Animator>("Place");
        GameObject explode = fx.fx_brickExplode = Child("Explode", null, false);
        (fx.blockShaker = Add<TransformShake>("Shaker")).shakeRotateStrength = 0f;
        var brick = Add<BaseBrick>("Brick");
        // Bounds centred at (0, 0.5, 0) with extents (2, 0.5, 1), so c below is the brick's centre
        // and each bottom corner lies 2 units sideways, 0.5 down and 1 forward or back from it.
        brick.bounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(4, 1, 2));
        Frame();

        fx.PlaceBrick(brick);
        Vector3 c = brick.transform.position + 0.5f * Vector3.up, view = c - new Vector3(pointerX, 5, -10);
        Assert.NotEqual(Vector3.zero, brick.transform.position);
        Transform[] e = fx.GetComponentsInChildren<Animator>().Select(a => a.transform).ToArray();
        // With the viewer at x 10 the effects land at (2, -0.5, 1) and (-2, -0.5, -1) from the
        // centre; at x -10 the diagonal flips to (-2, -0.5, 1) and (2, -0.5, -1).
        Assert.True(Near(c + new Vector3(cornerX, -0.5f, 1), e[0].position) && Near(c + new Vector3(-cornerX, -0.5f, -1), e[1].position));
        foreach (Transform t in e)
        {
            // Each effect faces the centre, keeps its right axis square to the view and not
            // pointing down, and plays the place_place state once.
            Assert.True(Near((c - t.position).normalized, t.forward));
            Assert.True(Mathf.Abs(Vector3.Dot(t.right, view)) < 1e-3f && t.right.y >= 0f);
            Assert.Equal(new[] { Animator.StringToHash("place_place") }, t.GetComponent<Animator>().playedStates);
        }
        // A second placement during the shake restarts it from the rest pose.
        Frames(5);
        fx.PlaceBrick(brick);
        RunFor(1.05f);
        Assert.Equal(Vector3.zero, brick.transform.position);

        fx.BrickExplode();
        // The explosion object is on at 1.45 s and off by 1.55 s.
        RunFor(1.45f);
        Assert.True(explode.activeSelf);
        RunFor(0.1f);
        Assert.False(explode.activeSelf);
    }

    /// <summary>
    /// A runtime graph built on a fresh TransitionNode with the given priority; the callout tests
    /// use -1 and 0.
    /// </summary>
    private static BRAINzVignetteRuntimeGraph Graph(int priority) =>
        new BRAINzVignetteRuntimeGraph(ScriptableObject.CreateInstance<TransitionNode>(), priority);

    // A callout on an agent whose graph has this priority, in play mode.
    private static CalloutFXController Callout(int priority) => Make<CalloutFXController>("Callout", c =>
    {
        Make<GameManager>("GameManager");
        c.gameObject.AddComponent<Animator>();
        c.transform.SetParent((c.agent = Add<Agent>("Agent")).transform);
        c.agent.CurrentActionGraphRuntime = c.syncToThisOnAgent = Graph(priority);
        c.tweenCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    });

    [Fact]
    public void CalloutFliesToTheBookBurstsAndGoes()
    {
        var book = Make<BookController>("Book", b => Set(b, "_audioAssets", new[] { ScriptableObject.CreateInstance<AudioAsset>() }));
        GameObject sparkles = Child("Sparkles", book.transform, false);
        Set(book, "_fxCalloutSparkles", sparkles.transform);
        book.transform.position = new Vector3(0, 10, 0);
        CalloutFXController callout = Callout(-1);
        // Here the agent moves from a priority -1 graph to a priority 0 one, and after a frame the
        // callout syncs to the new graph; the next test shows that the opposite move destroys it.
        BRAINzVignetteRuntimeGraph next = callout.agent.CurrentActionGraphRuntime = Graph(0);
        Frame();
        Assert.Same(next, callout.syncToThisOnAgent);

        // GoToBook unparents the callout and sets calloutState to 2; a later graph assignment on
        // the agent then does not stop it.
        callout.GoToBook();
        Animator anim = callout.GetComponent<Animator>();
        Assert.Equal((null, 2), (callout.transform.parent, anim.GetInteger("calloutState")));
        callout.agent.CurrentActionGraphRuntime = Graph(0);
        // By 0.62 s it has reached the book at (0, 10, 0) and is bursting with sparkles on and
        // calloutState 0, and a sound has played; it is destroyed and the sparkles hidden between
        // 4.57 s and 4.67 s in total.
        RunFor(0.62f);
        Assert.Equal((CalloutFXController.State.BurstingFinally, 0, true), (callout.state, anim.GetInteger("calloutState"), sparkles.activeSelf));
        Assert.True(Near(book.transform.position, callout.transform.position));
        Assert.Contains(Logs, l => l.Value.StartsWith("TrivialAudioPool plays"));
        RunFor(3.95f);
        Assert.True(callout != null);
        RunFor(0.1f);
        Assert.True(callout == null && !sparkles.activeSelf);
    }

    [Fact]
    public void CalloutDiesOnGraphChangeOrLeavingPlay()
    {
        CalloutFXController callout = Callout(0);
        // A priority -1 graph replacing the priority 0 one destroys the callout after one frame
        // and writes a log line.
        callout.agent.CurrentActionGraphRuntime = Graph(-1);
        Frame();
        Assert.True(callout == null);
        Assert.Contains(Logs, l => l.Value.StartsWith("DELETING AGENT THINGS"));

        callout = Callout(0);
        Frame();
        // Moving the game manager's state machine to customizer mode also destroys a callout
        // within a frame.
        GameManager.Instance.FSM.ChangeState(GameManager.GameMode.CUSTOMIZER_MODE);
        Frame();
        Assert.True(callout == null);
    }

    // PictureTaker: a 2x2x2 sculpture at (0,1,0) seen from (0,0,-10).

    [Fact]
    public void ZTakesABorderedPictureOfTheSculpture()
    {
        Make<GameManager>("GameManager").CurrentSculpture = SculptureType.HEAD;
        var scene = Add<BuildingSceneManager>("Scene");
        // The renderer bounds, centre (0, 1, 0) and extents 1, mark the sculpture; the camera at
        // (0, 0, -10) must turn to face that centre.
        scene.gameObject.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.up, 2 * Vector3.one);
        var cam = Add<Camera>("Snap");
        (cam.transform.position, cam.backgroundColor) = (new Vector3(0, 0, -10), Color.red);
        Material[] mats = Enumerable.Range(0, 4).Select(i => new Material(Shader.Find("Standard"))).ToArray();
        var taker = Make<PictureTaker>("Taker", t => Set(t, "_camera", cam, "_resolution", new Vector2(64, 48),
            "_pictureFrameMaterial", mats[3], "_sculpturePictureMaterials", mats.Take(3).ToArray(), "_blackBorder", true));
        // Pressing Z and running a frame starts one capture, and the building scene records a
        // single call.
        PressKey(KeyCode.Z);
        Frame();

        taker.TakePicture(); // ignored while capturing
        Assert.Single(scene.Calls);
        Assert.True(Near(new Vector3(0, 1, 10).normalized, cam.transform.forward));
        // atan of the enclosing sphere's radius, sqrt 3, over the distance, sqrt 101, is about
        // 9.78 degrees; times 1.7 gives a field of view of about 16.6.
        Assert.Equal(Mathf.Atan(Mathf.Sqrt(3f / 101f)) * Mathf.Rad2Deg * 1.7f, cam.fieldOfView, 3);
        Texture2D pic = taker.GetSculptureTexture(SculptureType.HEAD);
        // The picture is 64 by 48 with the red background inside; black runs along columns 19 and
        // 44 and rows 19 and 28, just outside the red pixels at (20, 20) and (43, 27).
        Assert.Equal((64, 48, Color.red, Color.red), (pic.width, pic.height, pic.GetPixel(20, 20), pic.GetPixel(43, 27)));
        foreach (var (x, y) in new[] { (19, 24), (44, 24), (30, 19), (30, 28) })
            Assert.Equal(Color.black, pic.GetPixel(x, y));
        Frame();
        // One more frame ends the capture and leaves no render texture active.
        Assert.True(!taker.IsTakingScreenshot && RenderTexture.active == null);

        // PNG bytes set the size; empty data changes nothing.
        byte[] Png(byte w, byte h) => new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, w, 0, 0, 0, h };
        // The call without a type goes to the frame texture, 8 by 4 and applied once; the BODY
        // call sets the body texture, 16 wide; the null HEAD call keeps the captured picture.
        taker.SetPictureTexture(Png(8, 4));
        taker.SetPictureTexture(Png(16, 2), SculptureType.BODY);
        taker.SetPictureTexture(new byte[0]);
        taker.SetPictureTexture(null, SculptureType.HEAD);
        Texture2D frame = taker.GetPictureFrameTexture();
        Assert.Equal((8, 4, 1, 16), (frame.width, frame.height, frame.appliedCount, taker.GetSculptureTexture(SculptureType.BODY).width));
        Assert.Same(pic, taker.GetSculptureTexture(SculptureType.HEAD));
    }

    [Fact]
    public void CounterShowsTextGlowAndPoof()
    {
        var counter = Make<ProgressionCounter>("Counter", p =>
        {
            p.textMeshPro = p.gameObject.AddComponent<CounterLabel>();
            p.glow = Child("Glow", p.transform, false).AddComponent<Animator>();
            p.poof = Child("Poof", p.transform, false).AddComponent<Animator>();
        });
        // The counter shows its text as given and reports zero available bricks here.
        counter.text = "3/10";
        counter.UpdateProgressionTotal();
        Assert.Equal((0, "3/10"), (counter.TotalAvailableBricks, counter.textMeshPro.text));

        GameObject glow = counter.glow.gameObject, poof = counter.poof.gameObject;
        counter.SetGlow(true);
        Assert.True(glow.activeSelf && counter.glow.GetBool("show"));
        // Turning the glow off clears show at once, but the object stays active until some point
        // between 0.13 s and 0.15 s.
        counter.SetGlow(false);
        RunFor(0.13f);
        Assert.True(glow.activeSelf && !counter.glow.GetBool("show"));
        RunFor(0.02f);
        Assert.False(glow.activeSelf);

        // After two poofs in a row the poof is still active at 1.45 s and off by 1.55 s.
        counter.SetPoof(true);
        counter.SetPoof(true);
        RunFor(1.45f);
        Assert.True(poof.activeSelf);
        RunFor(0.1f);
        Assert.False(poof.activeSelf);
    }

    [Fact]
    public void BookShowsFxAndOpensAfterAFullClick()
    {
        var book = Make<BookModel>("Book", b =>
        {
            (b.FX, b.BookHandle) = (Child("FX", b.transform), Child("Handle", b.transform));
            b.FXAnimator = b.FX.AddComponent<Animator>();
            (b.LeftPage, b.RightPage) = (b.gameObject.AddComponent<BoxCollider>(), b.gameObject.AddComponent<BoxCollider>());
            // The glow animator sits on the book itself, so GetComponent<Animator> below returns
            // it, while FXAnimator is on the FX child.
            Set(b, "_glowAnim", b.gameObject.AddComponent<Animator>());
        });
        Assert.False(book.FX.activeSelf || book.BookHandle.activeSelf || book.LeftPage.enabled);
        book.OnHoverChange(true);
        Assert.True(book.FX.activeSelf && book.FXAnimator.IsTriggerSet("Hover"));

        // After a full click, hover off no longer hides the FX and only OnClick is set; between
        // 3.95 s and 4.05 s the FX turns off, both page colliders are enabled, the handle shows
        // and the glow's show flag is set.
        book.OnFullClick();
        book.OnHoverChange(false);
        Assert.True(book.FX.activeSelf);
        Assert.Equal(new[] { "OnClick" }, book.FXAnimator.setTriggers);
        RunFor(3.95f);
        Assert.True(book.FX.activeSelf);
        RunFor(0.1f);
        Assert.True(!book.FX.activeSelf && book.LeftPage.enabled && book.RightPage.enabled && book.BookHandle.activeSelf
            && book.GetComponent<Animator>().GetBool("show"));
    }

    [Fact]
    public void PaintSloshesBackAndForthAndSettles()
    {
        Transform t = Add<PaintGyro>("Gyro").transform;
        // The gyro moves 0.1 units along +x each frame for 30 frames; its up axis leans toward +x,
        // swings past vertical within 0.25 s, swings back 0.3 s later, and is upright again after
        // 12 s.
        for (int i = 0; i < 30; i++, Frame())
            t.position += new Vector3(0.1f, 0, 0);
        Assert.True(t.up.x > 0.2f);
        RunFor(0.25f);
        Assert.True(t.up.x < -0.05f);
        RunFor(0.3f);
        Assert.True(t.up.x > 0.02f);
        RunFor(12f);
        Assert.True(Near(Vector3.up, t.up));
    }

    [Fact]
    public void TrailShowsPooledChildrenInTurn()
    {
        // Each 0.1 s frame turns on the next pooled child, and each child stays on for 0.2 s, so
        // two show at a time here and the first child comes round again on the fourth frame.
        var trail = Make<TrailFX>("Trail", t =>
        {
            (t.Period, t.Lifetime, t.PositionOffset) = (0.1f, 0.2f, 0.5f);
            for (int i = 0; i < 3; i++) Child("P" + i, t.transform);
        });
        Transform[] parts = Enumerable.Range(0, 3).Select(i => trail.transform.GetChild(i)).ToArray();
        string Active() => string.Concat(parts.Select(p => p.gameObject.activeSelf ? "1" : "0"));

        Frame(0.1f);
        Vector3 stay = parts[0].position;
        Assert.Equal(("100", 0.5f), (Active(), parts[0].localScale.x));
        trail.transform.position = new Vector3(5, 0, 0);
        Frame(0.1f);
        Assert.Equal("110", Active());
        // A shown child keeps its world position when the trail moves; once it has turned off, its
        // local position is back at zero.
        Assert.True(Near(stay, parts[0].position));
        Frame(0.1f);
        Assert.Equal(("011", Vector3.zero), (Active(), parts[0].localPosition));
        Frame(0.1f);
        Assert.Equal("101", Active());
        // The time left over counts towards the next particle.
        Frame(0.15f);
        // The 0.15 s frame shows P1 with 0.05 s left over; together with the 0.06 s frame that
        // makes 0.11 s, enough for P2, while P0 runs out.
        Frame(0.06f);
        Assert.Equal("011", Active());
    }

    [Fact]
    public void ShakeStepsAndMasksPositionOnly()
    {
        var shaker = Add<TransformShake>("Shaker");
        Transform board = shaker.shakeHandle = new GameObject("Board").transform;
        board.localPosition = new Vector3(1, 2, 3);
        // Over 30 frames the handle takes only 5 or 6 distinct positions, counting the rest pose,
        // so the shake moves in steps rather than every frame.
        shaker.Shake();
        var poses = new[] { board.localPosition }.ToHashSet();
        for (int i = 0; i < 30; i++, Frame())
            poses.Add(board.localPosition);
        Assert.InRange(poses.Count, 5, 6);

        // A mask curve flat at 0 keeps the position at rest, while the rotation still shakes.
        shaker.maskCurve = new AnimationCurve(new Keyframe(0, 0));
        shaker.Shake();
        Assert.True(board.localPosition == new Vector3(1, 2, 3) && board.localRotation != Quaternion.identity);
    }

    [Fact]
    public void VantageAndVersion()
    {
        var point = new GameObject("Vantage").transform;
        (point.position, point.rotation) = (new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        VersionInfo info = null;
        Make<GameManager>("GameManager", g => { Set(g, "_buildVantagePoints", new[] { point }); info = g.gameObject.AddComponent<VersionInfo>(); });
        Transform cam = new GameObject("Main") { tag = "MainCamera" }.AddComponent<Camera>().transform;
        var switcher = Add<VantageSwitcher>("Switcher");
        // Switching to vantage point 0 copies that point's position and rotation onto the camera
        // tagged MainCamera.
        switcher.SwitchToBuildVantagePoint(0);
        Assert.Equal((point.position, point.rotation), (cam.position, cam.rotation));

        (info.VersionText, info.VersionCodeText) = ("1.2", "42");
        TextMesh version = null, code = null;
        // VersionUI fills its two private text meshes from VersionInfo's version and code texts.
        Make<VersionUI>("Version", v => Set(v, "_txtVersion", version = v.gameObject.AddComponent<TextMesh>(),
            "_txtVersionCode", code = Child("Code", v.transform).AddComponent<TextMesh>()));
        Assert.Equal(("1.2", "42"), (version.text, code.text));
    }

    [Fact]
    public void DebugInfoRefreshesEachInterval()
    {
        DebugInfo info = DebugInfo.Instance;
        // Passing true creates the group enabled; Hidden, fetched without it, stays off and shows
        // empty text.
        DebugInfoGroup physics = info.GetGroup("Physics", true), hidden = info.GetGroup("Hidden");
        Assert.True(info.GetGroup("Physics", false).enabled);
        (physics.NamesToValues["speed"], physics.NamesToValues["n"], hidden.NamesToValues["x"]) = (3.5, 2, 1);
        // After 0.25 s each enabled group's text is rebuilt as its bracketed name followed by one
        // name: value line per entry, in insertion order.
        RunFor(0.25f);
        Assert.Equal(("<Physics>\nspeed: 3.5\nn: 2", ""), (physics.GUIContent.text, hidden.GUIContent.text));

        physics.NamesToValues["n"] = 3;
        hidden.ToggleEnabled();
        // A single frame falls inside the interval, so the new value shows only at the next
        // refresh 0.25 s later, when the toggled Hidden group appears too.
        Frame();
        Assert.EndsWith("n: 2", physics.GUIContent.text);
        RunFor(0.25f);
        Assert.Equal(("<Physics>\nspeed: 3.5\nn: 3", "<Hidden>\nx: 1"), (physics.GUIContent.text, hidden.GUIContent.text));
    }
}
