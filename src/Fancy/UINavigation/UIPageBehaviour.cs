/*
 * Makes a page take no input while it shows or hides, raises its will and did events around each,
 * and deactivates it once hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using Fancy.UINavigation.Internal;

namespace Fancy.UINavigation
{
    [RequireComponent(typeof(RectTransform))]
    public class UIPageBehaviour : UIAnimationBehaviour {

        public UnityEvent onPageWillShow;
        public UnityEvent onPageDidShow;
        public UnityEvent onPageWillHide;
        public UnityEvent onPageDidHide;

        public bool CanHide { get; set; } = true;

        /// <summary>
        /// A page covered by another takes no input until it is on top again.
        /// </summary>
        public void SetCovered(bool covered) {
            GetCanvasGroup().interactable = !covered;
        }

        protected override void OnContentWillShow() {
            // Off for the whole show animation; OnContentDidShow turns it back on.
            GetCanvasGroup().interactable = false;
            onPageWillShow.Invoke();
        }

        protected override void OnContentDidShow() {
            GetCanvasGroup().interactable = true;
            onPageDidShow.Invoke();
        }

        protected override void OnContentWillHide() {
            GetCanvasGroup().interactable = false;
            onPageWillHide.Invoke();
        }

        protected override void OnContentDidHide() {
            // Interaction stays off after hiding until a later show completes.
            onPageDidHide.Invoke();
        }

        protected override void OnShowComplete() {
            _runningAnimation = null;
            OnContentDidShow();
        }

        protected override void OnHideComplete() {
            _runningAnimation = null;
            OnContentDidHide();
            // Deactivated after the did-hide listeners run, so they still see the page active.
            gameObject.SetActive(false);
        }
    }
}
