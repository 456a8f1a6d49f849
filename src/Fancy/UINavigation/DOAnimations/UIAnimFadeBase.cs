/*
 * Base for fades on a CanvasGroup. A subclass's Awake sets _fromAlpha and _toAlpha, and
 * StartAnimation sets the start alpha and tweens to the end alpha with DOTween, unaffected by time
 * scale. Alpha goes back to 1 once the fade ends or is killed, so the view starts out opaque next
 * time.
 */
using UnityEngine;
using DG.Tweening;
using TweenEase = DG.Tweening.Ease;
using UnityEngine.UI;

namespace Fancy.UINavigation.DOAnimations
{
    public abstract class UIAnimFadeBase : UIAnimation
    {
        public TweenEase ease = TweenEase.InOutCubic;
        public float duration = 0.25f;

        protected float _fromAlpha;
        protected float _toAlpha;

        protected CanvasGroup _canvasGroup;

        protected Tween _tween;

        protected abstract void Awake();

        public override void StartAnimation(Transform target, CanvasGroup canvasGroup, AnimationDelegate onComplete)
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            // Uses the caller's group only when none was assigned yet, so a group chosen in Awake
            // or on the first call is kept.
            if (_canvasGroup == null)
            {
                _canvasGroup = canvasGroup;
            }

            _canvasGroup.alpha = _fromAlpha;

            _tween = _canvasGroup.DOFade(_toAlpha, duration)
                .SetEase(ease)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    onComplete();
                    _tween = null;
                    // Runs after onComplete. For a hide, the object has already been deactivated
                    // by then, so the opaque alpha only shows on the next show.
                    _canvasGroup.alpha = 1;
                });
        }

        public override void Kill()
        {
            if (_tween != null)
            {
                // Completing the tween runs its OnComplete, so onComplete is still delivered when
                // the animation is cut short.
                _tween.Kill(true);
                _tween = null;

                if (_canvasGroup != null)
                    _canvasGroup.alpha = 1;
            }
        }
    }
}
