/*
 * Keeps a static stack of pages whose top is the page in front, and drives their show, hide and
 * covered state. An animated GoToPage does not push at once. It holds the page in s_comingPage and
 * marks it animating, and only the page's onPageDidShow callback pushes it and clears the mark.
 * While any page is marked, GoToPage and CanGoBack refuse navigation. Going back hides and pops
 * the top page and uncovers the one beneath. GoToPage peeks the current top, so SetFirstPage must
 * have put a page on the stack first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Fancy.UINavigation.Internal
{
    public static class PageNavigation
    {
        /// <summary>
        /// Navigation history; the bottom entry is the first page, the top entry the page in front.
        /// </summary>
        private static Stack<UIPageBehaviour> s_history = new Stack<UIPageBehaviour>();
        /// <summary>
        /// Pages whose show animation is still running; any entry blocks navigation through
        /// CanNavigate.
        /// </summary>
        private static HashSet<UIPageBehaviour> s_animatings = new HashSet<UIPageBehaviour>();
        /// <summary>
        /// Page awaiting its onPageDidShow after an animated GoToPage; it is not in s_history until
        /// then.
        /// </summary>
        private static UIPageBehaviour s_comingPage;

        /// <summary>
        /// Needs two or more pages so that going back leaves the first page: with only the first
        /// page, Count is 1 and this is false.
        /// </summary>
        public static bool CanGoBack { get { return s_history.Count > 1 && CanNavigate(); } }

        public static void GoToPage(UIPageBehaviour page, bool animated)
        {
            if (page == null)
            {
                Debug.Log("The UIPageBehaviour is null!");
                return;
            }

            if (!CanNavigate())
            {
                Debug.LogError("The page is animating! Can not go to new page: " + page.name);
                return;
            }

            if (page.IsShown())
            {
                Debug.LogWarning("The page is already shown! " + page.name);
                return;
            }

            // The current top is marked covered before the new page begins to show.
            var activePage = s_history.Peek();
            activePage.SetCovered(true);

            // Animated pages are pushed only once fully shown; unanimated ones are pushed right
            // away.
            if (animated)
            {
                page.onPageDidShow.AddListener(OnPageDidShow);
                MarkAnimating(page);
                s_comingPage = page;
            }
            else
            {
                s_history.Push(page);
            }

            page.Show(animated);
        }

        public static bool GoBack(UIPageBehaviour current, bool animated)
        {
            if (!CanGoBack)
                return false;

            var activePage = s_history.Peek();
            if (activePage != current)
            {
                Debug.LogError("Error! The page requesting Goback is not the current page!");
                return false;
            }

            if (!activePage.CanHide)
                return false;

            // The hide starts before the pop, so an animated hide may still run while the page
            // below is uncovered.
            activePage.Hide(animated);

            s_history.Pop();
            if (s_history.Count > 0)
            {
                activePage = s_history.Peek();
                activePage.SetCovered(false);
            }

            return true;
        }

        /// <summary>
        /// 清除当前页面之上的其他所有页面，直到指定页面位于栈顶
        /// </summary>
        public static bool GoBackUntilPageOnTop(UIPageBehaviour targetPage, bool animated)
        {
            if (!s_history.Contains(targetPage))
            {
                Debug.LogError("Error! Target page is not in navigtion history!");
                return false;
            }

            var activePage = s_history.Peek();
            // Target already on top: reported as success with nothing hidden, before any animating
            // check.
            if(activePage == targetPage) {
                return true;
            }

            if (!CanGoBack)
                return false;

            if (!activePage.CanHide)
                return false;

            // Only the current top gets the animated hide; the pages between it and the target are
            // hidden instantly.
            activePage.Hide(animated);

            s_history.Pop();
            activePage = s_history.Peek();
            // Example: history A,B,C,D with target B: D hides animated and is popped, C hides
            // instantly and is popped, then B is on top and uncovered.
            while (activePage != targetPage && s_history.Count > 0)
            {
                activePage.Hide(false);
                s_history.Pop();

                activePage = s_history.Peek();
            }

            if(activePage != null) 
                activePage.SetCovered(false);
            return true;
        }

        public static void SetFirstPage(UIPageBehaviour page, bool animated = false)
        {
            // Replacing the first page pops and instantly hides every page in the history.
            if (s_history.Count != 0)
            {
                Debug.Log("Set new first page: " + page.name);
                while (s_history.Count > 0)
                {
                    var existedPage = s_history.Pop();
                    existedPage.Hide(false);
                }
            }
            s_history.Push(page);

            if (!page.IsShown()) {
                page.Show(animated);
            }
        }

        public static bool IsFirstPage(UIPageBehaviour page) {
            return s_history.Count == 1 && s_history.Peek() == page;
        }

        /// <summary>
        /// 清空导航历史，回到首页，所有打开的页面关闭
        /// </summary>
        public static void GoBackToFirstPage() {
            // Pops down to one entry, hiding each page instantly; the remaining first page is then
            // uncovered.
            while(s_history.Count > 1) {
                var historyPage = s_history.Pop();
                historyPage.Hide(false);
            }
            if (s_history.Count > 0)
                s_history.Peek().SetCovered(false);
        }

        public static UIPageBehaviour GetPageOnTop()
        {
            if (s_history.Count > 0)
            {
                return s_history.Peek();
            }
            return null;
        }

        static bool CanNavigate()
        {
            return s_animatings.Count == 0;
        }

        static void MarkAnimating(UIPageBehaviour page)
        {
            if (s_animatings.Contains(page))
            {
                Debug.LogError("The page is already marked as animating! " + page.name);
                return;
            }

            s_animatings.Add(page);
        }

        static void UnmarkAnimating(UIPageBehaviour page)
        {
            if (s_animatings.Contains(page))
            {
                s_animatings.Remove(page);
            }
            else
            {
                Debug.LogError("The page is not marked as animating! " + page.name);
            }
        }

        /// <summary>
        /// Listener added by an animated GoToPage; it removes itself, clears the animating mark and
        /// then pushes the page.
        /// </summary>
        static void OnPageDidShow()
        {
            if (s_comingPage != null)
            {
                s_comingPage.onPageDidShow.RemoveListener(OnPageDidShow);
                UnmarkAnimating(s_comingPage);
                s_history.Push(s_comingPage);
                s_comingPage = null;
            }
            else
            {
                Debug.LogError("Internal error! Coming page is null OnPageDidShow!");
            }
        }

        //===========================
        // Debug:
        //==========================
        internal static void DumpHistory()
        {
            Debug.Log("Dump history: total " + s_history.Count);
            foreach (var page in s_history)
            {
                Debug.Log(page.name);
            }
        }
    }
}
