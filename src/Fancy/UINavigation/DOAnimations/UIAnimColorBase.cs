/*
 * Base for tweens that recolor a UI Graphic. A subclass's Awake sets _fromColor and _toColor.
 * StartAnimation then snaps the graphic to the start color and tweens it to the end color with
 * DOTween. The running tween is kept so that a restart or Kill can stop it first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TweenEase = DG.Tweening.Ease;

namespace Fancy.UINavigation.DOAnimations
{
    public abstract class UIAnimColorBase : UIAnimation
    {
        public Graphic graphic;
        public Color color = Color.clear;
        public TweenEase ease = TweenEase.InOutCubic;
        public float duration = 0.25f;
        
        protected Color _fromColor;
        protected Color _toColor;

        protected Tween _tween;

        protected abstract void Awake();

        public override void StartAnimation(Transform target, CanvasGroup canvasGroup, AnimationDelegate onComplete)
        {
            if(_tween != null) {
                // Killing without completing drops the earlier tween's onComplete, so only the
                // newest caller is notified.
                _tween.Kill();
            }

            graphic.color = _fromColor;

            _tween = graphic.DOColor(_toColor, duration)
                .SetEase(ease)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    onComplete();
                    _tween = null;
                });
        }

        public override void Kill()
        {
            if(_tween != null) {
                // Kill(true) completes the tween first, so its OnComplete still calls back before
                // the field is cleared.
                _tween.Kill(true);
                _tween = null;
            }
        }
    }
}
