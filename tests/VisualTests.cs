using System;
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

public class Label : TMPro.TMP_Text { }

// J30..J34: the visual components.
public class VisualTests : EngineTest
{
    private static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // J30: the view runs from the pointer; the bottom diagonal more across it gets the effects.
    [Theory]
    [InlineData(10f, 2f)]
    [InlineData(-10f, -2f)]
    public void PlacedBrickShakesAndGetsEffectsOnItsBottomCornersFacingTheViewer(float pointerX, float cornerX)
    {
        Make<InputController>("Input").transform.position = new Vector3(pointerX, 5, -10);
        var fx = new GameObject("Fx").AddComponent<BrickEffectsHelper>();
        fx.fx_placeBlockPrefab = new GameObject("Place").AddComponent<Animator>();
        fx.fx_brickExplode = Child("Explode", null, false);
        fx.blockShaker = new GameObject("Shaker").AddComponent<TransformShake>();
        fx.blockShaker.shakeRotateStrength = 0f;
        var brick = new GameObject("Brick").AddComponent<BaseBrick>();
        brick.bounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(4, 1, 2));
        EngineHost.Frame();

        fx.PlaceBrick(brick);
        Vector3 c = brick.Center, up = (c - new Vector3(pointerX, 5, -10)).normalized;
        Assert.NotEqual(Vector3.zero, brick.transform.position);
        Animator[] effects = fx.GetComponentsInChildren<Animator>();
        Assert.Equal(2, effects.Length);
        Assert.True(Near(c + new Vector3(cornerX, -0.5f, 1), effects[0].transform.position));
        Assert.True(Near(c + new Vector3(-cornerX, -0.5f, -1), effects[1].transform.position));
        foreach (Animator e in effects)
        {
            Assert.True(Near((c - e.transform.position).normalized, e.transform.forward));
            Assert.True(Mathf.Abs(Vector3.Dot(e.transform.right, up)) < 1e-3f && Vector3.Dot(e.transform.right, Vector3.up) >= 0f);
            Assert.Equal(new[] { Animator.StringToHash("place_place") }, e.playedStates);
        }
        EngineHost.RunFor(1.05f);
        Assert.Equal(Vector3.zero, brick.transform.position);

        fx.BrickExplode();
        Assert.True(fx.fx_brickExplode.activeSelf);
        EngineHost.RunFor(1.45f);
        Assert.True(fx.fx_brickExplode.activeSelf);
        EngineHost.RunFor(0.1f);
        Assert.False(fx.fx_brickExplode.activeSelf);
    }

    // ---- J31

    private static BRAINzVignetteRuntimeGraph Graph(int priority) =>
        new BRAINzVignetteRuntimeGraph(ScriptableObject.CreateInstance<TransitionNode>(), priority);

    private static CalloutFXController Callout(Agent agent) => Make<CalloutFXController>("Callout", c =>
    {
        c.gameObject.AddComponent<Animator>();
        (c.agent, c.syncToThisOnAgent) = (agent, agent.CurrentActionGraphRuntime);
        c.tweenCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }, agent.transform);

    private static Agent MakeAgent(int priority)
    {
        Make<GameManager>("GameManager");
        var agent = new GameObject("Agent").AddComponent<Agent>();
        agent.CurrentActionGraphRuntime = Graph(priority);
        return agent;
    }

    [Fact]
    public void CalloutFliesToTheBookBurstsThenGoes()
    {
        var book = Make<BookController>("Book", b => Set(b, "_audioAssets", new[] { ScriptableObject.CreateInstance<AudioAsset>() }));
        GameObject sparkles = Child("Sparkles", book.transform, false);
        Set(book, "_fxCalloutSparkles", sparkles.transform);
        book.transform.position = new Vector3(0, 10, 0);
        Agent agent = MakeAgent(0);
        CalloutFXController callout = Callout(agent);
        callout.transform.localPosition = new Vector3(5, 0, 0);
        EngineHost.Frame();
        Assert.Equal(agent.transform, callout.transform.parent);

        callout.GoToBook();
        Animator anim = callout.GetComponent<Animator>();
        Assert.Null(callout.transform.parent);
        Assert.Equal(2, anim.GetInteger("calloutState"));
        agent.CurrentActionGraphRuntime = Graph(0);
        EngineHost.RunFor(0.3f);
        Assert.NotEqual(new Vector3(5, 0, 0), callout.transform.position);
        Assert.NotEqual(book.transform.position, callout.transform.position);
        EngineHost.RunFor(0.32f);
        Assert.Equal(CalloutFXController.State.BurstingFinally, callout.state);
        Assert.True(Near(book.transform.position, callout.transform.position));
        Assert.Equal(0, anim.GetInteger("calloutState"));
        Assert.True(sparkles.activeSelf);
        Assert.Contains(EngineHost.Logs, l => l.Value.StartsWith("TrivialAudioPool plays"));
        EngineHost.RunFor(3.95f);
        Assert.True(callout != null);
        EngineHost.RunFor(0.1f);
        Assert.True(callout == null);
        Assert.False(sparkles.activeSelf);
    }

    [Fact]
    public void AttachedCalloutFollowsAYieldingGraphAndDiesOnAnyOtherChangeOrOutsidePlay()
    {
        Agent agent = MakeAgent(-1);
        CalloutFXController callout = Callout(agent);
        BRAINzVignetteRuntimeGraph next = Graph(0);
        agent.CurrentActionGraphRuntime = next;
        EngineHost.Frame();
        Assert.Same(next, callout.syncToThisOnAgent);

        agent.CurrentActionGraphRuntime = Graph(-1);
        EngineHost.Frame();
        Assert.True(callout == null);
        Assert.Contains(EngineHost.Logs, l => l.Value.StartsWith("DELETING AGENT THINGS"));

        callout = Callout(agent);
        EngineHost.Frame();
        GameManager.Instance.FSM.ChangeState(GameManager.GameMode.CUSTOMIZER_MODE);
        EngineHost.Frame();
        Assert.True(callout == null);
    }

    // ---- J32: a 64x48 picture of a 2x2x2 sculpture centred at (0,1,0), seen from (0,0,-10).

    private static PictureTaker MakeTaker(out Material[] sculptures, out BuildingSceneManager scene, bool border = true)
    {
        scene = new GameObject("Scene").AddComponent<BuildingSceneManager>();
        Child("Sculpture", scene.transform).AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.up, 2 * Vector3.one);
        var cam = new GameObject("Snap").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        cam.backgroundColor = Color.red;
        Material[] mats = sculptures = Enumerable.Range(0, 3).Select(i => new Material(Shader.Find("Standard"))).ToArray();
        return Make<PictureTaker>("Taker", t => Set(t, "_camera", cam, "_resolution", new Vector2(64, 48),
            "_pictureFrameMaterial", new Material(Shader.Find("Standard")), "_sculpturePictureMaterials", mats, "_blackBorder", border));
    }

    [Fact]
    public void ZFramesTheSculptureAndPutsTheBorderedPictureOnTheCurrentSculpture()
    {
        Make<GameManager>("GameManager").CurrentSculpture = SculptureType.HEAD;
        PictureTaker taker = MakeTaker(out Material[] mats, out BuildingSceneManager scene);
        Camera cam = GameObject.Find("Snap").GetComponent<Camera>();
        Assert.False(cam.enabled);
        EngineHost.PressKey(KeyCode.Z);
        EngineHost.Frame();

        Assert.True(taker.IsTakingScreenshot);
        taker.TakePicture();
        Assert.Single(scene.Calls);
        Assert.True(Near(new Vector3(0, 1, 10).normalized, cam.transform.forward));
        Assert.Equal(Mathf.Atan(Mathf.Sqrt(3f / 101f)) * Mathf.Rad2Deg * 1.7f, cam.fieldOfView, 3);
        var pic = (Texture2D)taker.GetSculptureTexture(SculptureType.HEAD);
        Assert.Equal((64, 48), (pic.width, pic.height));
        Assert.Equal(Color.red, pic.GetPixel(20, 20));
        Assert.Equal(Color.red, pic.GetPixel(43, 27));
        foreach (var (x, y) in new[] { (19, 30), (44, 30), (30, 19), (30, 28) })
            Assert.Equal(Color.black, pic.GetPixel(x, y));
        Assert.Null(mats[0].GetTexture("_MainTex"));
        EngineHost.Frame();
        Assert.False(taker.IsTakingScreenshot);
        Assert.Null(RenderTexture.active);
    }

    [Fact]
    public void SetPictureTextureLoadsThePngSizeAndIgnoresEmptyData()
    {
        PictureTaker taker = MakeTaker(out _, out _);
        byte[] Png(byte w, byte h) => new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, w, 0, 0, 0, h };
        taker.SetPictureTexture(Png(8, 4));
        Texture2D frame = taker.GetPictureFrameTexture();
        Assert.Equal((8, 4, 1), (frame.width, frame.height, frame.appliedCount));
        taker.SetPictureTexture(new byte[0]);
        taker.SetPictureTexture(null);
        Assert.Same(frame, taker.GetPictureFrameTexture());

        taker.SetPictureTexture(Png(16, 2), SculptureType.BODY);
        Assert.Equal(16, taker.GetSculptureTexture(SculptureType.BODY).width);
        Assert.Null(taker.GetSculptureTexture(SculptureType.MINIBUILD));
    }

    // ---- J33

    [Fact]
    public void ProgressionCounterShowsTextAndGlowsAndPoofsForAWhile()
    {
        var counter = Make<ProgressionCounter>("Counter", p =>
        {
            p.textMeshPro = p.gameObject.AddComponent<Label>();
            p.glow = Child("Glow", p.transform, false).AddComponent<Animator>();
            p.poof = Child("Poof", p.transform, false).AddComponent<Animator>();
        });
        counter.text = "3/10";
        (counter.TotalAvailableBricks, counter.ClaimedBricksCount) = (10, 3);
        counter.UpdateProgressionTotal();
        Assert.Equal((0, 0, "3/10"), (counter.TotalAvailableBricks, counter.ClaimedBricksCount, counter.textMeshPro.text));

        counter.SetGlow(true);
        Assert.True(counter.glow.gameObject.activeSelf && counter.glow.GetBool("show"));
        counter.SetGlow(false);
        Assert.False(counter.glow.GetBool("show"));
        EngineHost.RunFor(0.13f);
        Assert.True(counter.glow.gameObject.activeSelf);
        EngineHost.RunFor(0.02f);
        Assert.False(counter.glow.gameObject.activeSelf);

        counter.SetPoof(true);
        Assert.True(counter.poof.gameObject.activeSelf);
        counter.SetPoof(true);
        EngineHost.RunFor(1.45f);
        Assert.True(counter.poof.gameObject.activeSelf);
        EngineHost.RunFor(0.1f);
        Assert.False(counter.poof.gameObject.activeSelf);
    }

    [Fact]
    public void BookShowsHoverFxAndAFullClickOpensItAfterFourSeconds()
    {
        var book = Make<BookModel>("Book", b =>
        {
            (b.FX, b.BookHandle) = (Child("FX", b.transform), Child("Handle", b.transform));
            b.FXAnimator = b.FX.AddComponent<Animator>();
            (b.LeftPage, b.RightPage) = (b.gameObject.AddComponent<BoxCollider>(), b.gameObject.AddComponent<BoxCollider>());
            Set(b, "_glowAnim", b.gameObject.AddComponent<Animator>());
        });
        Assert.False(book.FX.activeSelf || book.BookHandle.activeSelf || book.LeftPage.enabled);
        book.OnHoverChange(true);
        Assert.True(book.FX.activeSelf && book.FXAnimator.IsTriggerSet("Hover"));
        book.OnHoverChange(false);
        Assert.False(book.FX.activeSelf);

        book.OnFullClick();
        book.OnHoverChange(false);
        Assert.True(book.FX.activeSelf);
        Assert.Equal(new[] { "OnClick" }, book.FXAnimator.setTriggers);
        EngineHost.RunFor(4f);
        Assert.False(book.FX.activeSelf);
        Assert.True(book.LeftPage.enabled && book.RightPage.enabled && book.BookHandle.activeSelf);
        Assert.True(book.GetComponent<Animator>().GetBool("show"));
        book.OnHoverChange(true);
        Assert.True(book.FX.activeSelf);
    }

    [Fact]
    public void PaintGyroLeansWithMotionSwingsBackAndSettlesUpright()
    {
        var gyro = new GameObject("Gyro").AddComponent<PaintGyro>();
        for (int i = 0; i < 30; i++)
        {
            gyro.transform.position += new Vector3(0.1f, 0, 0);
            EngineHost.Frame();
        }
        Assert.True(gyro.transform.up.x > 0.2f);
        float least = 1f;
        for (int i = 0; i < 60; i++, EngineHost.Frame())
            least = Mathf.Min(least, gyro.transform.up.x);
        Assert.True(least < -0.05f);
        EngineHost.RunFor(12f);
        Assert.True(Near(Vector3.up, gyro.transform.up));

        gyro.fluidAmount = 1f;
        gyro.transform.position += new Vector3(1, 0, 0);
        EngineHost.Frame();
        Assert.True(Near(Vector3.up, gyro.transform.up));
    }

    [Fact]
    public void TrailShowsPooledChildrenInTurnShrinkingInPlace()
    {
        var trail = Make<TrailFX>("Trail", t =>
        {
            (t.Period, t.Lifetime, t.PositionOffset) = (0.1f, 0.2f, 0.5f);
            for (int i = 0; i < 3; i++) Child("P" + i, t.transform);
        });
        Transform[] parts = Enumerable.Range(0, 3).Select(i => trail.transform.GetChild(i)).ToArray();
        string Active() => string.Concat(parts.Select(p => p.gameObject.activeSelf ? "1" : "0"));

        EngineHost.Frame(0.1f);
        Assert.Equal("100", Active());
        Assert.Equal(0.5f, parts[0].localScale.x, 4);
        Vector3 stay = parts[0].position;
        Assert.True(Mathf.Abs(stay.x) <= 0.5f && Mathf.Abs(stay.y) <= 0.5f);
        trail.transform.position = new Vector3(5, 0, 0);
        EngineHost.Frame(0.1f);
        Assert.Equal("110", Active());
        Assert.True(Near(stay, parts[0].position));
        EngineHost.Frame(0.1f);
        Assert.Equal("011", Active());
        Assert.Equal(Vector3.zero, parts[0].localPosition);
        EngineHost.Frame(0.1f);
        Assert.Equal("101", Active());
    }

    [Fact]
    public void ShakeMovesTheHandleInStepsAndRestoresItsOriginalPose()
    {
        var shaker = new GameObject("Shaker").AddComponent<TransformShake>();
        shaker.shakeHandle = new GameObject("Board").transform;
        shaker.shakeHandle.localPosition = new Vector3(1, 2, 3);
        shaker.Shake();
        var poses = new System.Collections.Generic.HashSet<Vector3> { shaker.shakeHandle.localPosition };
        for (int i = 0; i < 30; i++, EngineHost.Frame())
            poses.Add(shaker.shakeHandle.localPosition);
        Assert.InRange(poses.Count, 5, 6);

        shaker.Shake();
        EngineHost.RunFor(1.05f);
        Assert.Equal(new Vector3(1, 2, 3), shaker.shakeHandle.localPosition);
        Assert.Equal(Quaternion.identity, shaker.shakeHandle.localRotation);

        shaker.maskCurve = new AnimationCurve(new Keyframe(0, 0));
        shaker.Shake();
        Assert.Equal(new Vector3(1, 2, 3), shaker.shakeHandle.localPosition);
        Assert.NotEqual(Quaternion.identity, shaker.shakeHandle.localRotation);
    }

    [Fact]
    public void VantageSwitcherMovesTheMainCameraAndVersionUiShowsTheVersion()
    {
        var point = new GameObject("Vantage").transform;
        (point.position, point.rotation) = (new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        var manager = Make<GameManager>("GameManager", g => Set(g, "_buildVantagePoints", new[] { new GameObject("V0").transform, point }));
        var cam = new GameObject("Main") { tag = "MainCamera" }.AddComponent<Camera>();
        var switcher = new GameObject("Switcher").AddComponent<VantageSwitcher>();
        switcher.SwitchToBuildVantagePoint(1);
        Assert.Equal((point.position, point.rotation), (cam.transform.position, cam.transform.rotation));
        switcher.SwitchToBuildVantagePoint(2);
        Assert.Equal(point.position, cam.transform.position);
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Error);

        var info = manager.gameObject.AddComponent<VersionInfo>();
        (info.VersionText, info.VersionCodeText) = ("1.2", "42");
        Set(manager, "_versionInfo", info);
        TextMesh version = null, code = null;
        var ui = Make<VersionUI>("Version", v => Set(v, "_txtVersion", version = v.gameObject.AddComponent<TextMesh>(),
            "_txtVersionCode", code = Child("Code", v.transform).AddComponent<TextMesh>()));
        Assert.Equal(("1.2", "42"), (version.text, code.text));
        info.VersionText = "1.3";
        ui.enabled = false;
        ui.enabled = true;
        Assert.Equal("1.3", version.text);
    }

    // ---- J34

    [Fact]
    public void DebugInfoRefreshesEnabledGroupsEachInterval()
    {
        DebugInfo info = DebugInfo.Instance;
        Assert.Same(info, DebugInfo.Instance);
        DebugInfoGroup physics = info.GetGroup("Physics", true), hidden = info.GetGroup("Hidden");
        Assert.True(info.GetGroup("Physics", false).enabled);
        Assert.False(hidden.enabled);
        physics.NamesToValues["speed"] = 3.5;
        physics.NamesToValues["n"] = 2;
        hidden.NamesToValues["x"] = 1;
        EngineHost.Frame();
        Assert.Equal("", physics.GUIContent.text);
        EngineHost.RunFor(0.2f);
        Assert.Equal("<Physics>\nspeed: 3.5\nn: 2", physics.GUIContent.text);
        Assert.Equal("", hidden.GUIContent.text);

        physics.NamesToValues["n"] = 3;
        hidden.ToggleEnabled();
        EngineHost.Frame();
        Assert.EndsWith("n: 2", physics.GUIContent.text);
        EngineHost.RunFor(0.2f);
        Assert.EndsWith("n: 3", physics.GUIContent.text);
        Assert.Equal("<Hidden>\nx: 1", hidden.GUIContent.text);
        EngineHost.SendMessage(info.gameObject, "OnGUI", null);
        Assert.Throws<ArgumentNullException>(() => info.GetGroup(null));

        UnityEngine.Object.Destroy(info.gameObject);
        EngineHost.Frame();
        Assert.Empty(DebugInfo.Instance.namesToGroups);
    }
}
