/*
 * Shows one popup at a time and decides what appears after it closes. Opening while another popup
 * is shown either queues the request or hides the current popup. In the second case the current
 * popup is saved with its data on a history stack and the new one is shown. Closing shows the next
 * queued popup first, then the latest saved one; otherwise it clears the active popup and fades
 * out the shared background. An animated close waits for onPopupDidHide before this step, while an
 * immediate close runs it at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Fancy.UINavigation.Internal
{
    public static class PopupNavigation
    {
        /// <summary>
        /// Pairs a popup with the uiData it should carry when shown again, since the field may
        /// change while it waits.
        /// </summary>
        private class PopupOperation
        {
            public UIPopupBehaviour popup;
            public object uiData;
            public PopupOperation(UIPopupBehaviour p, object data) {
                popup = p;
                uiData = data;
            }
        }

        /// <summary>
        /// Popups covered by a newer popup, reopened last-in first-out.
        /// </summary>
        private static Stack<PopupOperation> s_history = new Stack<PopupOperation>();
        /// <summary>
        /// Requests made while a popup was shown, opened first-in first-out and ahead of anything
        /// in the history.
        /// </summary>
        private static Queue<PopupOperation> s_queue = new Queue<PopupOperation>();

        private static UIPopupBehaviour s_activePopup = null;

        public static bool HasPopupOpened {
            get { return s_activePopup != null && s_activePopup.IsShown(); }
        }

        public static UIPopupBehaviour CurrentOpeningPopup {
            get { return s_activePopup; }
        }

        static PopupBackground s_background;

        public static void OpenPopup(UIPopupBehaviour popup, bool animated, bool allowEnqueue)
        {
            if (popup == null)
            {
                Debug.LogError("The UIPopupBehaviour is null!");
                return;
            }

            if (popup.IsShown())
            {
                Debug.LogWarning("The popup is already shown: " + popup.name);
                return;
            }

            if (s_activePopup != null && s_activePopup.IsShown())
            {
                if (allowEnqueue)
                {
                    // The popup's current uiData is captured with the request and restored when it
                    // is dequeued.
                    s_queue.Enqueue(new PopupOperation(popup, popup.uiData));
                    return;
                }
                else
                {
                    // The replaced popup is always hidden with animation and saved so it returns
                    // when the new one closes.
                    s_activePopup.Hide(true);
                    s_history.Push(new PopupOperation(s_activePopup, s_activePopup.uiData));
                }
            }

            ShowInternal(popup, animated);
        }

        // return false if current active popup is not match
        // cases when return false:
        // 1. has no opening popup
        // 2. current active popup is invisible
        public static bool ClosePopup(UIPopupBehaviour current, bool animated)
        {
            if (!HasPopupOpened)
            {
                Debug.LogWarning("No popup is opened!");
                return false;
            }

            var popup = s_activePopup;
            if (popup != current)
            {
                Debug.LogError("Error! The popup requesting Close is not the current active popup!");
                return false;
            }

            if (!popup.CanHide)
            {
                Debug.LogWarning("Popup cannot hide!");
                return false;
            }

            // Animated: the background and next popup wait for onPopupDidHide. Immediate: the
            // background fades out first, then pending popups are handled.
            if(animated) {
                popup.onPopupDidHide.AddListener(OnPopupDidHide);
            } else {
                HidePopupBackground();
            }

            popup.Hide(animated);

            if(!animated) {
                ProcessPendingOperations();
            }
            return true;
        }

        public static void Clear()
        {
            s_queue.Clear();
            s_activePopup = null;
        }

        static PopupBackground GetPopupBackground()
        {
            if (s_background == null)
            {
                s_background = PopupBackground.Create();
            }
            return s_background;
        }

        static void HidePopupBackground()
        {
            if (s_background != null && s_background.IsShown())
            {
                s_background.FadeOut();
            }
        }

        static void ShowInternal(UIPopupBehaviour popup, bool animated) 
        {
            s_activePopup = popup;

            popup.Show(animated);

            // A popup with needsBackground gets the shared background behind it; otherwise the
            // background fades out.
            if (popup.needsBackground)
            {
                GetPopupBackground().FadeInAsBackground(popup);
            }
            else
            {
                HidePopupBackground();
            }
        }

        static void OnPopupDidHide()
        {
            if (s_activePopup != null)
            {
                // Removes itself from the closed popup, which is still s_activePopup here, so it
                // fires once per animated close.
                s_activePopup.onPopupDidHide.RemoveListener(OnPopupDidHide);
            }

            ProcessPendingOperations();
        }

        /// <summary>
        /// Example: queue holds X and history holds Y. Closing the current popup shows X, closing X
        /// shows Y, and closing Y leaves no active popup.
        /// </summary>
        static void ProcessPendingOperations() {
            if (s_queue.Count > 0)
            {
                HandlePopupOperation(s_queue.Dequeue());
            }
            else if (s_history.Count > 0)
            {
                HandlePopupOperation(s_history.Pop());
            }
            else
            {
                s_activePopup = null;
                HidePopupBackground();
            }
        }

        static void HandlePopupOperation(PopupOperation operation)
        {
            var popup = operation.popup;
            // The saved data is restored before showing, so the show callbacks see it.
            popup.uiData = operation.uiData;

            ShowInternal(popup, true);
        }

        //===========================
        // Debug:
        //==========================
        internal static void DumpOperations()
        {
            Debug.Log("Operations in stack: " + s_history.Count);
            foreach (var operation in s_history)
            {
                Debug.Log("Popup: " + operation.popup.name);
            }

            Debug.Log("Operations in queue: " + s_queue.Count);
            foreach (var operation in s_queue)
            {
                Debug.Log("Popup: " + operation.popup.name);
            }
        }
    }
}
