/*
 * Checks small UI pieces one at a time: the sliding toggle, the pointer-velocity smoother, a
 * graphic with no mesh, the FPS overlay's labels, the navigation debug keys, and the test canvas
 * that shows its child page or popup. The constructor clears navigation so pages from earlier
 * tests are not in the history.
 */
using System.Linq;
using Fancy.FPS;
using Fancy.UI;
using Fancy.UINavigation;
using Fancy.UINavigation.Internal;
using Fancy.UINavigation.Test;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The toggle button, delta smoother, empty graphic, FPS overlay, navigation debug and test canvas.
/// </summary>
public class UIPiecesTests : SceneTest
{
    public UIPiecesTests()
    {
        NavigationTests.ResetNavigation();
    }

    [Fact]
    public void ToggleSwapsTheSpriteAtOnceAndTheLastSlideWins()
    {
        var toggle = new GameObject("Toggle").AddComponent<UIToggleButton>();
        toggle.stateColor = new GameObject("State").AddComponent<Image>();
        toggle.handle = new GameObject("Handle").AddComponent<Image>().rectTransform;
        toggle.onColor = new Sprite();
        toggle.offColor = new Sprite();
        Assert.NotNull(toggle.GetComponent<Button>());

        // The sprite changes on the call while the handle slides over frames; after 6 frames it is
        // only partway toward 40.
        toggle.SetOn(true);
        Assert.Same(toggle.onColor, toggle.stateColor.sprite);
        RunFrames(6);
        float halfway = toggle.handle.anchoredPosition.x;
        Assert.InRange(halfway, 1, 39);
        // Reversing mid-slide sends the handle to -40, where it has arrived after 13 more frames.
        toggle.SetOn(false);
        Assert.Same(toggle.offColor, toggle.stateColor.sprite);
        RunFrames(13);
        Assert.Equal(-40, toggle.handle.anchoredPosition.x);

        // With false the handle jumps straight to 40 with no slide.
        toggle.SetOn(true, false);
        Assert.Equal(40, toggle.handle.anchoredPosition.x);
    }

    [Fact]
    public void SmootherDividesSummedDeltasBySummedTimesOverTheLastFive()
    {
        var smoother = new DeltaSmoother();
        smoother.Create();
        smoother.Handle(new Vector2(10, 0), 0.1f);
        smoother.Handle(new Vector2(20, 0), 0.1f);
        // (10 + 20) / (0.1 + 0.1) = 150.
        Assert.Equal(150, smoother.CalculateSmoothVelocity().x, 3);

        for (int i = 0; i < 5; i++)
        {
            smoother.Handle(new Vector2(0, 5), 0.5f);
        }
        // Only the last five samples count: the x deltas have dropped out, and y is 25 / 2.5 = 10.
        Assert.Equal(new Vector2(0, 10), smoother.CalculateSmoothVelocity());

        smoother.Reset();
        smoother.Handle(new Vector2(1, 1), 1);
        // Reset empties the history, so one sample of 1 over 1 s gives a velocity of (1, 1).
        Assert.Equal(new Vector2(1, 1), smoother.CalculateSmoothVelocity());
    }

    [Fact]
    public void EmptyGraphicDrawsNoVertices()
    {
        var empty = new GameObject("Empty").AddComponent<EmptyGraphic>();
        var plain = new GameObject("Plain").AddComponent<Image>();

        Assert.Equal(0, EngineHost.PopulateMesh(empty).currentVertCount);
        // A plain Image makes a four-vertex quad, so the zero above comes from the graphic itself.
        Assert.Equal(4, EngineHost.PopulateMesh(plain).currentVertCount);
    }

    [Fact]
    public void FpsOverlayDrawsTheDeviceAndRateInItsBandColour()
    {
        new GameObject("FPS").AddComponent<FPSSimple>();
        // Sixty frames of 1/50 s give a rate of 50, drawn in green, with the labels starting 10
        // pixels from the left.
        RunFrames(60, 1f / 50);

        Assert.Equal(new[] { "Null", "FPS:", "50" }, EngineHost.Labels.Select(l => l.text));
        Assert.Equal(Color.green, EngineHost.Labels[2].color);
        Assert.Equal(10, EngineHost.Labels[0].area.x);

        var go = new GameObject("Right");
        go.SetActive(false);
        // The object is inactive while the private field is written, so right alignment is in
        // place before the component first runs; its first label then sits a 10-pixel margin plus
        // a 160-wide label in from the 1920 right edge.
        JsonUtility.FromJsonOverwrite("{\"_rightAlign\":true}", go.AddComponent<FPSSimple>());
        go.SetActive(true);
        RunFrames(1);
        Assert.Equal(1920 - 10 - 160, EngineHost.Labels[3].area.x);
    }

    [Fact]
    public void NavigationDebugLogsPagesOnNAndPopupsOnM()
    {
        new GameObject("Debug").AddComponent<UINavigationDebug>();
        var page = new GameObject("Home").AddComponent<UIPageBehaviour>();
        PageNavigation.SetFirstPage(page);

        EngineHost.PressKey(KeyCode.N);
        RunFrames(1);
        Assert.Equal(new[] { "Dump history: total 1", "Home" }, EngineHost.Logs);
        EngineHost.PressKey(KeyCode.M);
        RunFrames(1);
        // Skip(2) passes over the two lines N logged; M reports both operation counts as zero.
        Assert.Equal(new[] { "Operations in stack: 0", "Operations in queue: 0" }, EngineHost.Logs.Skip(2));
    }

    [Fact]
    public void TestCanvasShowsItsPageAsFirstPageOrElseItsPopup()
    {
        var canvas = new GameObject("Page Canvas");
        var page = new GameObject("Page").AddComponent<UIPageBehaviour>();
        page.transform.SetParent(canvas.transform);
        page.gameObject.SetActive(false);
        int pageShown = 0;
        page.onPageDidShow.AddListener(() => pageShown++);
        canvas.AddComponent<UITestCanvas>();
        Assert.NotNull(page.GetComponent<UIFirstPage>());
        // Adding the canvas marks its inactive child page as the first page and shows it once.
        Assert.True(PageNavigation.IsFirstPage(page));
        Assert.Equal(1, pageShown);

        canvas = new GameObject("Popup Canvas");
        var popup = new GameObject("Popup").AddComponent<UIPopupBehaviour>();
        popup.transform.SetParent(canvas.transform);
        popup.gameObject.SetActive(false);
        int popupShown = 0;
        popup.onPopupDidShow.AddListener(() => popupShown++);
        canvas.AddComponent<UITestCanvas>();
        // With a popup child instead, the canvas shows the popup once.
        Assert.Equal(1, popupShown);
    }
}
