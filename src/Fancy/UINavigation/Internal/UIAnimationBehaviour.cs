/*
 * Base for views shown and hidden through optional in and out UIAnimation assets acting on the
 * object's CanvasGroup. Show and Hide call the subclass's will-hooks and kill any running
 * animation. They then start the matching animation, whose completion goes to OnShowComplete or
 * OnHideComplete, or else finish at once through the did-hooks. An unanimated Hide deactivates the
 * object before OnContentDidHide; an animated one leaves deactivation to the subclass.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Fancy.UINavigation.Internal
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class UIAnimationBehaviour : MonoBehaviour
    {
        public UIAnimation inAnimation = null;
        public UIAnimation outAnimation = null;

        protected UIAnimation _runningAnimation = null;
        private CanvasGroup _canvasGroup;

        protected abstract void OnContentWillShow();

        protected abstract void OnContentDidShow();

        protected abstract void OnContentWillHide();

        protected abstract void OnContentDidHide();

        protected abstract void OnShowComplete();

        protected abstract void OnHideComplete();

        /// <summary>
        /// Active means shown, regardless of the CanvasGroup alpha.
        /// </summary>
        internal bool IsShown()
        {
            return gameObject.activeSelf;
        }

        internal void Show(bool animated)
        {
            OnContentWillShow();

            if (_runningAnimation != null)
            {
                _runningAnimation.Kill();
                _runningAnimation = null;
            }

            // Activated after the kill, whose completed hide deactivates it, and before the
            // animation starts so the tween acts on a visible object.
            gameObject.SetActive(true);

            // A missing animation asset falls back to the immediate path even when animated is
            // true.
            if (animated && inAnimation != null)
            {
                _runningAnimation = inAnimation;
                inAnimation.StartAnimation(transform, GetCanvasGroup(), OnShowComplete);
            }
            else
            {
                OnContentDidShow();
            }
        }

        internal void Hide(bool animated)
        {
            OnContentWillHide();

            if (_runningAnimation != null)
            {
                _runningAnimation.Kill();
                _runningAnimation = null;
            }

            if (animated && outAnimation != null)
            {
                _runningAnimation = outAnimation;
                outAnimation.StartAnimation(transform, GetCanvasGroup(), OnHideComplete);
            }
            else
            {
                gameObject.SetActive(false);
                OnContentDidHide();
            }
        }

        /// <summary>
        /// Cached after the first lookup; RequireComponent guarantees a CanvasGroup is present.
        /// </summary>
        internal CanvasGroup GetCanvasGroup() {
            if (_canvasGroup == null) {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }
}
