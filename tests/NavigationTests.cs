/*
 * Runs page and popup navigation, the UI animations and the persistent canvas in the scene host.
 * Pages and popups are built as inactive objects with in- and out-animations, navigated through
 * the static APIs, and checked for being shown and interactable while RunFrames advances time so
 * that animations finish. The navigation keeps its state in static fields, so each test starts by
 * clearing them. The animation tests sample values at set frame counts against a 0.25 s duration.
 */
using System.Collections.Generic;
using System.Reflection;
using Fancy.UINavigation;
using Fancy.UINavigation.DOAnimations;
using Fancy.UINavigation.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Page and popup navigation, the UI animations and the persistent canvas.
/// </summary>
public class NavigationTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each one starts with empty navigation.
    /// </summary>
    public NavigationTests()
    {
        ResetNavigation();
    }

    // The navigation starts empty, as in a new process.
    internal static void ResetNavigation()
    {
        foreach (var type in new[] { typeof(PageNavigation), typeof(PopupNavigation) })
        {
            foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                // Each non-public static field of the two classes whose type has a method named
                // Clear is cleared by reflection, and fields of other types are left alone.
                field.FieldType.GetMethod("Clear")?.Invoke(field.GetValue(null), null);
            }
        }
        PopupNavigation.Clear();
    }

    static UIPageBehaviour Page(string name)
    {
        var go = new GameObject(name);
        var page = go.AddComponent<UIPageBehaviour>();
        page.inAnimation = go.AddComponent<UIAnimFadeIn>();
        page.outAnimation = go.AddComponent<UIAnimFadeOut>();
        // Starts inactive, so only navigation shows it.
        go.SetActive(false);
        return page;
    }

    static UIPopupBehaviour Popup(string name)
    {
        var go = new GameObject(name);
        var popup = go.AddComponent<UIPopupBehaviour>();
        popup.inAnimation = go.AddComponent<UIAnimScaleIn>();
        popup.outAnimation = go.AddComponent<UIAnimScaleOut>();
        // Popups live under the persistent canvas, where the popup background is placed among
        // them.
        PersistentCanvas.Instance.AddChild(go);
        go.SetActive(false);
        return popup;
    }

    /// <summary>
    /// Reads the object's own active flag, not whether its parents are active.
    /// </summary>
    static bool Shown(Component c) => c.gameObject.activeSelf;
    /// <summary>
    /// Page and Popup add no CanvasGroup themselves, so this relies on one existing by the time it
    /// is read.
    /// </summary>
    static bool Interactable(Component c) => c.GetComponent<CanvasGroup>().interactable;

    [Fact]
    public void PagesJoinTheHistoryWhenShownAndGoBackUncovers()
    {
        UIPageBehaviour a = Page("A"), b = Page("B"), c = Page("C");
        PageNavigation.SetFirstPage(a);
        Assert.True(Shown(a) && PageNavigation.IsFirstPage(a));

        PageNavigation.GoToPage(b, true);
        // The animated page shows at once, but a stays on top until b's in-animation ends.
        Assert.True(Shown(b));
        Assert.False(Interactable(a));
        Assert.Same(a, PageNavigation.GetPageOnTop());
        PageNavigation.GoToPage(c, false);
        // Going to c while b is still animating leaves c hidden, and c never reaches the top.
        Assert.False(Shown(c));
        RunFrames(16);
        Assert.Same(b, PageNavigation.GetPageOnTop());
        Assert.True(Interactable(b));

        // a regains input as soon as going back starts, while b stays shown until its
        // out-animation ends.
        Assert.True(PageNavigation.GoBack(b, true));
        Assert.True(Interactable(a));
        Assert.True(PageNavigation.IsFirstPage(a));
        RunFrames(16);
        Assert.False(Shown(b));
    }

    [Fact]
    public void GoingBackIsRefusedToTheFirstPageAnOtherPageAndAPageThatCannotHide()
    {
        UIPageBehaviour a = Page("A"), b = Page("B"), c = Page("C");
        PageNavigation.SetFirstPage(a);
        Assert.False(PageNavigation.GoBack(a, false));
        PageNavigation.GoToPage(b, false);
        PageNavigation.GoToPage(c, false);

        // b is refused because it is not the page on top.
        Assert.False(PageNavigation.GoBack(b, false));
        c.CanHide = false;
        Assert.False(PageNavigation.GoBack(c, false));
        // A page on top that cannot hide blocks both single and repeated going back.
        Assert.False(PageNavigation.GoBackUntilPageOnTop(a, false));
        c.CanHide = true;

        Assert.True(PageNavigation.GoBackUntilPageOnTop(a, false));
        Assert.False(Shown(b) || Shown(c));
        Assert.True(Interactable(a));
        // Asking again with a already on top still succeeds.
        Assert.True(PageNavigation.GoBackUntilPageOnTop(a, false));

        PageNavigation.GoToPage(b, false);
        PageNavigation.GoToPage(c, false);
        PageNavigation.GoBackToFirstPage();
        Assert.False(Shown(b) || Shown(c));
        Assert.True(PageNavigation.IsFirstPage(a));
        Assert.True(Interactable(a));
    }

    [Fact]
    public void PopupsQueueStackAndShareTheBackground()
    {
        UIPopupBehaviour a = Popup("A"), b = Popup("B"), c = Popup("C");
        a.backgroundColor = new Color(0, 0, 1, 0.5f);
        a.Open();
        var background = PersistentCanvas.Instance.GetComponentInChildren<PopupBackground>();
        // The background sits directly below the open popup among the canvas children.
        Assert.Equal(a.transform.GetSiblingIndex() - 1, background.transform.GetSiblingIndex());
        var rect = ((RectTransform)background.transform).rect;
        // By the stub's rect rule, for example anchors 0 to 1 with a zero sizeDelta give width = 0
        // + 1 × Screen.width.
        Assert.Equal((Screen.width, Screen.height), ((int)rect.width, (int)rect.height));
        Assert.False(Interactable(a));
        RunFrames(16);
        Assert.True(Interactable(a));
        // The background image takes its alpha from the popup's backgroundColor.
        Assert.Equal(0.5f, background.GetComponent<Image>().color.a);

        b.OpenWithData("b");
        // The data given to OpenWithData comes back when b is finally shown, even though uiData is
        // cleared here.
        b.uiData = null;
        Assert.False(Shown(b));
        // c opens over a at once while b waits in the queue, and a hides once c's animation ends.
        c.OpenImmediately(false);
        Assert.True(Shown(c));
        RunFrames(16);
        Assert.False(Shown(a));

        // The queue comes first, then what was stacked.
        c.Close(false);
        RunFrames(16);
        Assert.True(Shown(b));
        Assert.Equal("b", b.uiData);
        b.Close();
        RunFrames(16);
        Assert.False(Shown(b));
        Assert.Same(a, UIPopupBehaviour.GetCurrentOpeningPopup());

        // No popup counts as open as soon as Close is called, but the background hides only after
        // the frames.
        a.Close(false);
        Assert.False(UIPopupBehaviour.HasOpeningPopup());
        RunFrames(16);
        Assert.False(background.IsShown());

        // Brought back while its out-animation runs, a popup ends shown over the background.
        a.Open();
        RunFrames(16);
        c.OpenImmediately();
        // One frame of 1/16 s leaves a's out-animation part way through when c closes.
        RunFrames(1, 1f / 16);
        c.Close(false);
        RunFrames(16);
        Assert.True(Shown(a) && Interactable(a) && background.IsShown());
        Assert.Equal(a.transform.GetSiblingIndex() - 1, background.transform.GetSiblingIndex());
    }

    [Fact]
    public void PopupWithoutBackgroundLeavesItHiddenAndOnlyTheOpenPopupCloses()
    {
        UIPopupBehaviour a = Popup("A"), b = Popup("B");
        a.needsBackground = false;
        a.Open(false);

        // With needsBackground false, no background object is created at all.
        Assert.Null(PersistentCanvas.Instance.GetComponentInChildren<PopupBackground>());
        // Closing b, which never opened, leaves a alone.
        b.Close(false);
        Assert.True(Shown(a));
        a.Close(false);
        Assert.False(Shown(a));
    }

    // Runs an animation on a fresh object until it calls back, returning what it saw then.
    // The animations last 0.25 s: this reads at half time, at the end and after it.
    static List<string> Run(UIAnimation animation, System.Func<string> read)
    {
        var seen = new List<string>();
        // The callback records the value at the moment the animation ends, tagged with "end".
        animation.StartAnimation(animation.transform, animation.GetComponent<CanvasGroup>(), () => seen.Add("end " + read()));
        // 5 × 0.025 = 0.125 s, half of the duration.
        RunFrames(5, 0.025f);
        seen.Add(read());
        // Six more frames reach 0.275 s, past the end, so the callback has run and the last value
        // is read after it.
        RunFrames(6, 0.025f);
        seen.Add(read());
        return seen;
    }

    static T Animated<T>() where T : UIAnimation
    {
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Image>().color = Color.red;
        // The animation is added after the CanvasGroup and the red Image it works on.
        return go.AddComponent<T>();
    }

    [Fact]
    public void FadeAndColourAnimationsRunOverTheirDuration()
    {
        var fadeIn = Animated<UIAnimFadeIn>();
        fadeIn.ease = DG.Tweening.Ease.Linear;
        var group = fadeIn.GetComponent<CanvasGroup>();
        Assert.Equal(new[] { "0.5", "end 1", "1" }, Run(fadeIn, () => group.alpha.ToString("0.#")));

        var fadeOut = Animated<UIAnimFadeOut>();
        fadeOut.ease = DG.Tweening.Ease.Linear;
        group = fadeOut.GetComponent<CanvasGroup>();
        // Alpha reaches 0 at the end, and afterwards it is back at 1.
        Assert.Equal(new[] { "0.5", "end 0", "1" }, Run(fadeOut, () => group.alpha.ToString("0.#")));

        var go = new GameObject("Colour");
        go.SetActive(false);
        var colorIn = go.AddComponent<UIAnimColorIn>();
        colorIn.graphic = go.AddComponent<Image>();
        colorIn.graphic.color = Color.red;
        // The graphic and its red colour are set while the object is inactive, and the red channel
        // then runs through 0.5 at half time to 1 at the end.
        go.SetActive(true);
        colorIn.ease = DG.Tweening.Ease.Linear;
        Assert.Equal(new[] { "0.5", "end 1", "1" }, Run(colorIn, () => colorIn.graphic.color.r.ToString("0.#")));
    }

    [Fact]
    public void ScaleAnimationsScaleSplitAndFade()
    {
        // The default ease passes the end value half way and comes back.
        var scaleIn = Animated<UIAnimScaleIn>();
        var group = scaleIn.GetComponent<CanvasGroup>();
        // y reads 1.09 at half time, and alpha stays 1 throughout.
        Assert.Equal(new[] { "1.09 1", "end 1 1", "1 1" }, Run(scaleIn, () => scaleIn.transform.localScale.y.ToString("0.##") + " " + group.alpha.ToString("0.#")));

        // The out fade starts when half the time is left; x goes first when split.
        var scaleOut = Animated<UIAnimScaleOut>();
        scaleOut.ease = DG.Tweening.Ease.Linear;
        scaleOut.splitScale = true;
        scaleOut.xyDurationSplit = 0.5f;
        group = scaleOut.GetComponent<CanvasGroup>();
        var transform = scaleOut.transform;
        // With the split at 0.5, x has reached 0 at 0.125 s while y and alpha are untouched; all
        // three are 0 at the end and back to 1 afterwards.
        Assert.Equal(new[] { "0 1 1", "end 0 0 0", "1 1 1" }, Run(scaleOut, () =>
            transform.localScale.x.ToString("0.#") + " " + transform.localScale.y.ToString("0.#") + " " + group.alpha.ToString("0.#")));

        // Split, the time left when x ends goes on to y: 0.25 s ends on the fifth frame of 0.06 s,
        // on unscaled time, so also while the game is paused.
        var split = Animated<UIAnimScaleIn>();
        split.splitScale = true;
        // Scaled time is frozen, so only unscaled time can advance the animation.
        Time.timeScale = 0;
        bool ended = false;
        split.StartAnimation(split.transform, split.GetComponent<CanvasGroup>(), () => ended = true);
        // 4 × 0.06 = 0.24 s is short of 0.25 s, and the fifth frame passes it.
        RunFrames(5, 0.06f);
        Assert.True(ended);
    }

    [Fact]
    public void SlideAnimationsMoveByTheirOwnSizeAndKillEndsThem()
    {
        var slideIn = Animated<UIAnimSlideIn>();
        slideIn.ease = DG.Tweening.Ease.Linear;
        var rect = (RectTransform)slideIn.transform;
        rect.sizeDelta = new Vector2(200, 100);
        // It starts one width to the side and slides home: 200 × (1 − 0.5) = 100 at half time.
        Assert.Equal(new[] { "100", "end 0", "0" }, Run(slideIn, () => rect.anchoredPosition.x.ToString("0.#")));

        var slideOut = Animated<UIAnimSlideOut>();
        slideOut.toPosition = UIAnimSlideBase.Position.ScreenBottom;
        slideOut.doFade = true;
        rect = (RectTransform)slideOut.transform;
        bool ended = false;
        // The end callback records whether y sits one height down, which is -100 for the default
        // size of 100.
        slideOut.StartAnimation(rect, slideOut.GetComponent<CanvasGroup>(), () => ended = rect.anchoredPosition.y == -100);
        RunFrames(3);
        // Kill runs the end callback with the final pose, then restores position and alpha, even
        // with doFade set.
        slideOut.Kill();
        Assert.True(ended);
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        Assert.Equal(1, slideOut.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void PersistentCanvasSurvivesASceneLoadWithWhatIsNotMarked()
    {
        var sceneScaler = new GameObject("Scene Canvas").AddComponent<CanvasScaler>();
        sceneScaler.referenceResolution = new Vector2(1080, 1920);
        var canvas = PersistentCanvas.Instance;
        Assert.Same(canvas, PersistentCanvas.Instance);
        // The persistent canvas takes its reference resolution from the scene's CanvasScaler and
        // keeps one instance.
        Assert.Equal(new Vector2(1080, 1920), canvas.GetComponent<CanvasScaler>().referenceResolution);

        GameObject marked = new GameObject("Marked"), unmarked = new GameObject("Unmarked");
        canvas.AddChild(marked, true);
        canvas.AddChild(unmarked, true);
        // Of the two children, only unmarked is passed to DontDestroyOnSceneLoad.
        canvas.DontDestroyOnSceneLoad(unmarked);
        SceneManager.LoadScene("Next");
        // The load is applied on the next frame.
        RunFrames(1);

        // These null comparisons use the engine's equality, which is true once an object is
        // destroyed.
        Assert.True(canvas != null && sceneScaler == null);
        Assert.Same(canvas, PersistentCanvas.Instance);
        Assert.True(marked == null);
        Assert.True(unmarked != null);
    }
}
