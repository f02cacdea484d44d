/*
 * Exercises the build-mode UI components by assembling their GameObjects in code, filling private
 * serialized fields through reflection, and stepping the engine with EngineHost frames. Four areas
 * are covered: the wrap-around carousel, the confirm/cancel popup, the BuildModeUI bar and
 * paint-button logic, and the challenges hint bar. Each fixture builder stores what it creates in
 * instance fields that the matching facts and assertion helpers read, so the builder has to run
 * first in a test. Components are created through Make, which delays activation until their fields
 * are set, and each 0.1 s move is followed by a wait of several frames before positions are
 * checked.
 */
using System;
using System.Linq;
using Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.Core;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.UI;
using RENNOTIA.Entities;
using UI.Tango;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// A concrete item type for the generic carousel.
public class CarouselItem : MonoBehaviour { }

public class BuildModeTests : EngineTest
{
    // Sets private serialized fields: name, value, name, value...
    internal static void Set(object target, params object[] pairs)
    {
        // Walks the pairs two at a time, casting each even entry to the field name; an odd-length
        // list throws IndexOutOfRangeException on the last name, and a non-string name throws
        // InvalidCastException.
        for (int i = 0; i < pairs.Length; i += 2) SerializedFields.Set(target, (string)pairs[i], pairs[i + 1]);
    }

    /// <summary>
    /// Creates a component on a fresh object, optionally parented, lets setup configure it, and
    /// only then activates it.
    /// </summary>
    internal static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Deactivating before AddComponent defers the component's Awake and OnEnable in Unity, so
        // values written by setup are already there when those run.
        go.SetActive(false);
        // worldPositionStays false keeps the new object's local position, rotation and scale at
        // their defaults under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    // ---- carousel: 3 items 100 apart (copies on both sides), canvas at 0, item 0 selected.

    private BuildCarouselUIBase<CarouselItem> _carousel;
    private Transform _canvas;
    /// <summary>
    /// The three main-row items; item n sits at local x n*100, which AssertSelected relies on.
    /// </summary>
    private CarouselItem[] _items;

    /// <summary>
    /// Builds a canvas holding a main row of three items plus a copy row on each side, and a
    /// carousel wired to all of them with linear curves, 0.1 s moves, a 0.5 scale amount and index
    /// 0 selected.
    /// </summary>
    private void MakeCarousel()
    {
        var canvasGo = new GameObject("Canvas");
        canvasGo.AddComponent<Canvas>();
        _canvas = canvasGo.transform;
        // Each row puts three items at consecutive 100-unit slots starting at slot first: "Left"
        // with first -3 lands at x -300, -200 and -100, and "Right" with 3 at 300, 400 and 500.
        CarouselItem[] Row(string name, int first) => Enumerable.Range(0, 3).Select(i =>
        {
            var item = new GameObject(name + i).AddComponent<CarouselItem>();
            item.transform.SetParent(_canvas, false);
            item.transform.localPosition = new Vector3((first + i) * 100, 0, 0);
            return item;
        }).ToArray();
        _items = Row("Item", 0);
        CarouselItem[] left = Row("Left", -3), right = Row("Right", 3);
        var dummy = new GameObject("Dummy");
        // The 300 width equals the three-item row at 100 spacing.
        dummy.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
        var dummyCanvas = dummy.AddComponent<Canvas>();
        _carousel = Make<BuildCarouselUIBase<CarouselItem>>("Carousel", c => Set(c, "_movementCurve", AnimationCurve.Linear(0, 0, 1, 1),
            "_scaleCurve", AnimationCurve.Linear(0, 0, 1, 1), "_moveDuration", 0.1f, "_scaleAmount", 0.5f, "_objects", _items,
            "_leftObjects", left, "_rightObjects", right, "_canvas", canvasGo.GetComponent<Canvas>(), "_dummyCanvas", dummyCanvas, "_currentIndex", 0));
    }

    /// <summary>
    /// The canvas must sit at -100 times the index for a main-row item (item 2 at local 200 needs
    /// canvas -200 to reach world 0), and the selected item must be at world x 0 and scaled to 1.5,
    /// that is 1 plus the 0.5 _scaleAmount; values compare to three decimal places.
    /// </summary>
    private void AssertSelected(int index, float canvasX)
    {
        Assert.Same(_items[index], _carousel.CurrentSelected);
        Assert.Equal(canvasX, _canvas.position.x, 3);
        Assert.Equal(0, _items[index].transform.position.x, 3); // the selected item sits at the centre
        Assert.Equal(1.5f, _items[index].transform.localScale.x, 3);
    }

    [Fact]
    public void CarouselMovesWrapsScalesAndQueuesTheLatestPress()
    {
        MakeCarousel();
        // A left press advances from item 0 to item 1, moving the canvas from 0 to -100, and the
        // item left behind is back at scale 1.
        _carousel.OnLeftPressed();
        EngineHost.Frames(10);
        AssertSelected(1, -100);
        Assert.Equal(1f, _items[0].transform.localScale.x, 3);

        // Past the last item the canvas snaps one set-width and lands on item 0 again.
        _carousel.OnLeftPressed();
        EngineHost.Frames(10);
        // These two presses go from 1 to 2 and then past the end to 0, where the canvas is
        // expected back at 0 rather than at -300.
        _carousel.OnLeftPressed();
        EngineHost.Frames(10);
        AssertSelected(0, 0);
        Assert.Equal(1f, _items[2].transform.localScale.x, 3); // the item left by the wrap shrinks back
        // A right press from item 0 wraps the other way to item 2, canvas -200.
        _carousel.OnRightPressed();
        EngineHost.Frames(10);
        AssertSelected(2, -200);

        // One move at a time: presses during a move replace the queued one, the latest wins.
        _carousel.OnRightPressed();
        // One frame into the move from item 2 to item 1, the canvas is strictly between the end
        // positions -200 and -100.
        EngineHost.Frame();
        Assert.InRange(_canvas.position.x, -199f, -101f);
        // Both presses arrive while the first move is still running; only the later left press is
        // kept and runs afterwards, so the selection first reaches 1 and then returns to 2.
        _carousel.OnRightPressed();
        _carousel.OnLeftPressed();
        EngineHost.Frames(4);
        Assert.Same(_items[1], _carousel.CurrentSelected);
        EngineHost.Frames(20);
        AssertSelected(2, -200);

        // MoveToIndex wraps through the copies: 4 of 3 ends on 1, -1 on 2.
        _carousel.MoveToIndex(4);
        EngineHost.Frames(10);
        AssertSelected(1, -100);
        _carousel.MoveToIndex(-1);
        EngineHost.Frames(10);
        AssertSelected(2, -200);

        // Switched off mid-move (which stops the move), it takes the next press once back on.
        _carousel.OnLeftPressed();
        EngineHost.Frame();
        _carousel.gameObject.SetActive(false);
        _carousel.gameObject.SetActive(true);
        _carousel.OnLeftPressed();
        EngineHost.Frames(10);
        Assert.Same(_items[1], _carousel.CurrentSelected);
    }

    // ---- popup

    [Fact]
    public void PopupConfirmRunsTheCallbackThenHidesCancelOnlyHides()
    {
        var popup = Make<TangoPopup>("Popup");
        // Records whether the popup was still shown each time the confirm callback ran.
        string calls = "";
        popup.ConfirmCB = () => calls += popup.IsShown ? "shown " : "hidden ";
        // Three rounds, each opening the popup first: confirm with the callback, cancel, and
        // confirm after clearing the callback; every round must leave it hidden, and the null
        // callback must not throw.
        foreach (Action choice in new Action[] { popup.Confirm, popup.Cancel, () => { popup.ConfirmCB = null; popup.Confirm(); } })
        {
            popup.Enter(true);
            choice();
            Assert.False(popup.IsShown);
        }
        Assert.Equal("shown ", calls); // run once, before hiding
    }

    // ---- build mode UI

    private BuildModeUI _ui;
    private SubBarUI _rotate, _palette;
    private TangoPopup _revert, _clean;
    private Button _paintButton;
    private BuildingSceneManager _scene;
    private BrivirexRadioButton _brush, _otherTool;

    /// <summary>
    /// Creates the managers BuildModeUI works with, a BuildUI under a BookController holding a
    /// selected Hand button and a Brush button, and a BuildModeUI whose bars, popups and paint
    /// button are separate objects the tests inspect; GameManager starts in the given mode.
    /// </summary>
    private void MakeBuildMode(GameManager.GameMode mode)
    {
        Make<GameManager>("GameManager", g => Set(g, "_startMode", mode));
        _scene = Make<BuildingSceneManager>("BuildingSceneManager");
        Make<InputController>("InputController");
        Make<TangoReticleUI>("Reticle");

        // The same Tag instance goes onto the Brush's TagReference and into the UI's
        // _paintBrushButtonTag field.
        var brushTag = ScriptableObject.CreateInstance<Tag>();
        var book = Make<BookController>("Book");
        var buildUI = Make<BuildUI>("BuildUI", null, book.transform);
        // Adds a LazyEntityReference only when BuildUI does not have one yet, so exactly one is
        // present.
        if (buildUI.GetComponent<LazyEntityReference>() == null) buildUI.gameObject.AddComponent<LazyEntityReference>();
        _otherTool = Make<BrivirexRadioButton>("Hand", b => Set(b, "_selected", true), buildUI.transform);
        // The TagReference is added and tagged inside setup, before the Brush is activated.
        _brush = Make<BrivirexRadioButton>("Brush", b => Set(b.gameObject.AddComponent<TagReference>(), "_tags", new[] { brushTag }), buildUI.transform);

        _rotate = Make<SubBarUI>("Rotate");
        _palette = Make<SubBarUI>("Palette");
        _revert = Make<TangoPopup>("Revert");
        _clean = Make<TangoPopup>("Clean");
        _paintButton = Make<Button>("PaintButton");
        _ui = Make<BuildModeUI>("BuildModeUI", ui =>
        {
            Set(ui, "_rotate", _rotate, "_colorPalette", _palette, "_revertPopup", _revert, "_cleanPopup", _clean,
                "_paintButton", _paintButton, "_paintBrushButtonTag", brushTag);
            // The remaining bar fields each get their own SubBarUI, named after the field.
            foreach (string f in new[] { "_main", "_minibuildBrickSet", "_headBrickSet", "_bodyBrickSet", "_confirmCanvas", "_optionsCanvas" })
                Set(ui, f, Make<SubBarUI>(f));
        });
        // One frame lets the new components run before the test acts.
        EngineHost.Frame();
    }

    [Fact]
    public void ChangeModeShowsBarsAndDrivesThePaintButton()
    {
        MakeBuildMode(GameManager.GameMode.PLAY_MODE);
        // In PAINT mode the palette shows and the paint button starts disabled; it is expected
        // enabled once colour ID 3 is set and a frame has passed.
        _ui.ChangeMode((int)BuildModeUI.BuildMode.PAINT);
        Assert.True(_palette.IsShown);
        Assert.False(_paintButton.interactable);
        EngineHost.Frame();
        Assert.False(_paintButton.interactable); // no colour picked yet
        InputController.Instance.SelectedPaintColorID = 3;
        EngineHost.Frame();
        Assert.True(_paintButton.interactable);
        _ui.ChangeMode((int)BuildModeUI.BuildMode.CONSTRUCTION);
        InputController.Instance.SelectedPaintColorID = -1;
        EngineHost.Frame();
        Assert.True(_paintButton.interactable); // only PAINT mode follows the colour

        // The rotate bar follows brick selection; dismissing hides both bars, and becoming top
        // again shows the palette.
        _ui.OnBrickSelected(true);
        Assert.True(_rotate.IsShown);
        _ui.OnDismissing();
        Assert.False(_rotate.IsShown || _palette.IsShown);
        _ui.OnBecomingTop();
        Assert.True(_palette.IsShown);

        // The palette is hidden in CUSTOMIZER_MODE.
        GameManager.Instance.FSM.ChangeState(GameManager.GameMode.CUSTOMIZER_MODE);
        _ui.ChangeMode((int)BuildModeUI.BuildMode.HELP);
        Assert.False(_palette.IsShown);
        _ui.OnBecomingTop();
        Assert.False(_palette.IsShown || _rotate.IsShown);

        // 9 lies outside the BuildMode values and is expected to throw.
        Assert.Throws<ArgumentOutOfRangeException>(() => _ui.ChangeMode(9));
    }

    [Fact]
    public void RevertAndCleanPopupsConfirmIntoTheBuildingScene()
    {
        // Each call on the scene manager is recorded in _scene.Calls as a name with its arguments;
        // the final check compares only the part before the first '('.
        MakeBuildMode(GameManager.GameMode.CUSTOMIZER_MODE_HEAD);
        _ui.OnConfirmBuildSave();
        _ui.OnRespawnBricks();

        // Opened twice, confirmed once: one reset (the callback is assigned, not added).
        _ui.OnResetToSave();
        _revert.Cancel();
        _ui.OnResetToSave();
        Assert.True(_revert.IsShown);
        _revert.Confirm();
        Assert.False(_revert.IsShown);

        // Clean in the head customizer also loads the shipped default head.
        _ui.OnResetToEmpty();
        _ui.OnResetToEmpty();
        _clean.Confirm();
        GameManager.Instance.FSM.ChangeState(GameManager.GameMode.PLAY_MODE);
        _ui.OnResetToEmpty();
        _clean.Confirm();

        Assert.Equal("OnConfirmBuildSave,RespawnCurrentMinibuild,BuildReset,ClearAndReset,LoadDefaultHeadFXML,ClearAndReset",
            string.Join(",", _scene.Calls.Select(c => c.Split('(')[0])));
    }

    [Fact]
    public void PaintButtonSelectsTheBrushFirstThenPaints()
    {
        MakeBuildMode(GameManager.GameMode.PLAY_MODE);
        int notified = 0;
        // A fresh UnityEvent on the brush counts how many times its Selected event fires.
        _brush.Selected = new UnityEvent();
        _brush.Selected.AddListener(() => notified++);
        _ui.ChangeMode((int)BuildModeUI.BuildMode.PAINT);

        TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandFocus;
        _ui.OnPaintButtonDown(); // ignored while the reticle holds something
        Assert.False(_brush.IsSelected());
        TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandIdle;

        // With an idle reticle the first press only switches tools: the brush becomes selected,
        // Hand is deselected, Selected fires once, and nothing reaches the scene.
        _ui.OnPaintButtonDown();
        Assert.True(_brush.IsSelected());
        Assert.False(_otherTool.IsSelected());
        Assert.Equal(1, notified);
        Assert.Empty(_scene.Calls);

        // With the brush already selected, down and up reach the scene as OnPaintButtonDown(True)
        // and OnPaintButtonDown(False).
        _ui.OnPaintButtonDown();
        _ui.OnPaintButtonUp();
        _ui.ChangeMode((int)BuildModeUI.BuildMode.CONSTRUCTION);
        _ui.OnPaintButtonUp(); // outside PAINT mode nothing stops
        Assert.Equal(new[] { "OnPaintButtonDown(True)", "OnPaintButtonDown(False)" }, _scene.Calls);
    }

    // ---- challenges bar: hints 100 apart, chapter 1 pages 0..2

    private ChallengesSubBarUI _bar;
    private Hint[] _hints;
    private TangoButton _next, _prev;
    private Transform _hintCanvas;
    private TangoHotBarUI _hotBar;
    /// <summary>
    /// Counts raises of the reward GlobalEvent.
    /// </summary>
    private int _rewardRaised;

    /// <summary>
    /// Builds the hot bar registered with TangoUIManager, a HintCanvas with three hints at x 0, 100
    /// and 200, next and previous buttons, and a ChallengesSubBarUI wired to all of them, whose
    /// reward event increments _rewardRaised.
    /// </summary>
    private void MakeChallenges()
    {
        _hotBar = Make<TangoHotBarUI>("HotBar");
        Make<TangoUIManager>("TangoUI", m => Set(m, "_hotBar", _hotBar));
        _hintCanvas = new GameObject("HintCanvas").transform;
        _hints = Enumerable.Range(0, 3).Select(i => Make<Hint>("Hint" + i, h =>
        {
            h.transform.localPosition = new Vector3(i * 100, 0, 0);
            // Each hint gets an Animator, whose bool parameters the unlock test reads.
            h.gameObject.AddComponent<Animator>();
            Set(h, "_chapter", 1, "_pageIndex", i);
        }, _hintCanvas)).ToArray();
        _next = Make<TangoButton>("Next");
        _prev = Make<TangoButton>("Prev");
        var reward = ScriptableObject.CreateInstance<GlobalEvent>();
        var response = new UnityEvent();
        response.AddListener(() => _rewardRaised++);
        reward.RegisterEvent(response);
        // The bounce curve rises to 0.3 at its midpoint and returns to 0, so a bounce ends where
        // it started.
        _bar = Make<ChallengesSubBarUI>("Challenges", b => Set(b, "_movementCurve", AnimationCurve.Linear(0, 0, 1, 1),
            "_bounceCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0)), "_moveDuration", 0.1f,
            "_hintCanvas", _hintCanvas.gameObject, "_hintObjects", _hints, "_nextButton", _next, "_prevButton", _prev, "_updateRewardUI", reward));
        // The hot bar gets the challenges bar only after that bar exists.
        Set(_hotBar, "_challengesBar", _bar);
    }

    /// <summary>
    /// A null press just lets a running move finish before the check.
    /// </summary>
    private void Page(Action press, float x)
    {
        press?.Invoke();
        EngineHost.Frames(10);
        Assert.Equal(x, _hintCanvas.localPosition.x, 3);
    }

    [Fact]
    public void ChallengesPageBounceAtTheEndsAndSetTheButtons()
    {
        MakeChallenges();
        // Entering on page 0 disables previous and enables next.
        _bar.Enter(true);
        Assert.False(_prev.interactable);
        Assert.True(_next.interactable);

        // Three frames into the bounce the canvas is off 0; after ten more it is back.
        _bar.HintLeftPressed(); // first page: bounce, stays
        EngineHost.Frames(3);
        Assert.NotEqual(0f, _hintCanvas.localPosition.x);
        Page(null, 0);
        // Each right press shifts the canvas by -100: page 1 at -100, page 2 at -200.
        Page(_bar.HintRightPressed, -100);
        Assert.True(_prev.interactable);
        Page(_bar.HintRightPressed, -200);
        Page(_bar.HintRightPressed, -200); // last page: bounce, next off
        Assert.False(_next.interactable);

        // Leaving re-enables both; entering on the last page turns next off again.
        _bar.Enter(false);
        Assert.True(_next.interactable && _prev.interactable);
        _bar.Enter(true);
        Assert.False(_next.interactable);
        Page(_bar.HintLeftPressed, -100);
        Assert.True(_next.interactable);

        // Switched off mid-move (which stops the move), it still pages once back on.
        _bar.HintLeftPressed();
        EngineHost.Frame();
        _bar.gameObject.SetActive(false);
        _bar.gameObject.SetActive(true);
        float x = _hintCanvas.localPosition.x;
        Page(_bar.HintRightPressed, x - 100);
    }

    [Fact]
    public void GoToIndexOpensTheChallengesBarAndUnlockClaimAndResetChangeHints()
    {
        MakeChallenges();
        // Unlocking chapter 1 page 2 with claimIt switches the hot bar to Challenges, shows the
        // bar and pages to -200; hint 2 is unlocked and claimed with its BricksClaimed bool set,
        // while hint 1 stays locked.
        _bar.ChapterAndIndexUnlock(1, 2, claimIt: true);
        Assert.Equal(TangoHotBarUI.HotBarMode.Challenges, _hotBar.HotbarMode);
        Assert.True(_bar.IsShown);
        Page(null, -200);
        Assert.True(_hints[2].Unlocked && _hints[2].BricksClaimed);
        Assert.True(_hints[2].GetComponent<Animator>().GetBool("BricksClaimed"));
        Assert.False(_hints[1].Unlocked);

        // Already open: GoToIndex does not press the hot bar again (which would close it).
        Page(() => _bar.GoToIndex(0), 0);
        Assert.Equal(TangoHotBarUI.HotBarMode.Challenges, _hotBar.HotbarMode);

        // goThere false unlocks page 1 without claiming it.
        _bar.ChapterAndIndexUnlock(1, 1, goThere: false);
        Assert.True(_hints[1].Unlocked);
        Assert.False(_hints[1].BricksClaimed);

        Page(() => _bar.ChapterAndIndexUnlock(2, 0), 0); // unknown: logged, nothing moves
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Error && l.Value.Contains("chapter 2, index 0"));

        // Resetting clears every hint and raises the reward event once; the animator's Unlocked
        // bool is only checked after a further frame.
        _bar.ResetChallengeHints();
        Assert.All(_hints, h => Assert.False(h.Unlocked || h.BricksClaimed));
        Assert.Equal(1, _rewardRaised);
        EngineHost.Frame();
        Assert.False(_hints[2].GetComponent<Animator>().GetBool("Unlocked"));
    }
}
