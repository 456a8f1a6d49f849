/*
 * Popup component that sends open and close requests through PopupNavigation and raises a
 * UnityEvent at each stage. Open waits in the queue behind a popup already shown. OpenImmediately
 * hides that popup instead and returns to it after this one closes. The WithData variants set
 * uiData first. The CanvasGroup is not interactable from the start of a show until it finishes, or
 * from the start of a hide onward.
 */
using UnityEngine;
using UnityEngine.Events;
using Fancy.UINavigation.Internal;

namespace Fancy.UINavigation
{
    [RequireComponent(typeof(RectTransform))]
    public class UIPopupBehaviour : UIAnimationBehaviour {

        [System.Serializable]
        public class UIPopupEvent : UnityEvent<UIPopupBehaviour> {

        }

        /// <summary>
        /// Content payload; PopupNavigation saves it and restores it when the popup waits in the
        /// queue or history.
        /// </summary>
        public object uiData = null;
        [Tooltip("是否允许响应返回按钮事件")]
        public bool canHandleBackButton = false;
        [Tooltip("是否使用共用的背景层")]
        public bool needsBackground = true;
        [Tooltip("如果使用共用的背景层，可定制背景颜色")]
        public Color backgroundColor = new Color(0, 0, 0, 0.8f);

        public UIPopupEvent onPopupWillShow;
        public UnityEvent onPopupDidShow;
        public UnityEvent onPopupWillHide;
        public UnityEvent onPopupDidHide;

        /// <summary>
        /// While false, ClosePopup refuses to close this popup.
        /// </summary>
        public bool CanHide { get; set; } = true;

        public void Open(bool animated = true) {
            PopupNavigation.OpenPopup(this, animated, true);
        }

        public void OpenImmediately(bool animated = true) {
            PopupNavigation.OpenPopup(this, animated, false);
        }

        public void OpenWithData(object data, bool animated = true) {
            // Set before the call so that a queued request captures this data.
            this.uiData = data;
            PopupNavigation.OpenPopup(this, animated, true);
        }

        public void OpenImmediatelyWithData(object data, bool animated = true) {
            this.uiData = data;
            PopupNavigation.OpenPopup(this, animated, false);
        }

        public void Close(bool animated = true) {
            if (!PopupNavigation.ClosePopup(this, animated))
            {
                Debug.LogWarning("关闭弹窗失败: " + name);
            }
        }

        public static bool HasOpeningPopup() {
            return PopupNavigation.HasPopupOpened;
        }

        public static UIPopupBehaviour GetCurrentOpeningPopup() {
            return PopupNavigation.CurrentOpeningPopup;
        }

        protected override void OnContentWillShow() {
            // 打开前禁用交互
            GetCanvasGroup().interactable = false;
            onPopupWillShow.Invoke(this);
        }

        protected override void OnContentDidShow() {
            // 打开后启用交互
            GetCanvasGroup().interactable = true;
            onPopupDidShow.Invoke();
        }

        protected override void OnContentWillHide() {
            GetCanvasGroup().interactable = false;
            onPopupWillHide.Invoke();
        }

        protected override void OnContentDidHide() {
            onPopupDidHide.Invoke();
        }

        /// <summary>
        /// Completion callback of the in animation; clearing _runningAnimation leaves Show and Hide
        /// nothing to kill.
        /// </summary>
        protected override void OnShowComplete() {
            _runningAnimation = null;
            OnContentDidShow();
        }

        /// <summary>
        /// Completion callback of the out animation. onPopupDidHide fires first, so
        /// PopupNavigation's listener can open the next popup before this object is deactivated.
        /// </summary>
        protected override void OnHideComplete() {
            _runningAnimation = null;
            OnContentDidHide();

            //close popup gameobject
            gameObject.SetActive(false);
        }
    }
}
