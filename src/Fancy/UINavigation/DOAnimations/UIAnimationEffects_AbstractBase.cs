/*
 * Scale and slide base animations built on DOTween, each driving a main tween and an optional
 * CanvasGroup fade. StartAnimation kills running tweens without completing them and snaps the
 * target to its start state. It then tweens in unscaled time. OnComplete invokes the caller's
 * delegate and restores full scale or the original anchored position, plus alpha 1. Kill completes
 * the tweens instead, so OnComplete still runs. Subclasses supply the direction and, for sliding,
 * the start and end positions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fancy.UINavigation.DOAnimations
{
    public abstract class UIAnimScaleBase : UIAnimation
    {
        protected static readonly Vector3 MAX_SCALE = Vector3.one;
        /// <summary>
        /// Scaling in starts here rather than at zero; every OnComplete resets to MAX_SCALE.
        /// </summary>
        protected static readonly Vector3 MIN_SCALE = new Vector3(0.01f, 0.01f, 0.01f);
        
        public Ease ease = Ease.OutBack;
        public float duration = 0.25f;
        [Tooltip("分开不同时间在 x 轴和 y 轴做缩放")]
        public bool splitScale;
        [Tooltip("x 轴和 y 轴动画时间的比例分配")]
        public float xyDurationSplit = 0.25f;
        [Header("Fade")]
        [Tooltip("是否同时做淡入淡出")]
        public bool doFade = true;
        [Tooltip("淡入淡出占用的动画时间比例")]
        public float fadeDurationPercent = 0.5f;

        /// <summary>
        /// Taken from the first StartAnimation with doFade on and kept afterwards, so that first
        /// call must pass a non-null CanvasGroup.
        /// </summary>
        protected CanvasGroup _canvasGroup;
        
        protected Tween _tween;
        protected Tween _fadeTween;
        
        protected abstract bool IsIn();
        
        public override void StartAnimation(Transform target, CanvasGroup canvasGroup, AnimationDelegate onComplete)
        {
            if (_tween != null)
            {
                // Killed without completing, so the earlier animation's onComplete is not called
                // when a new one replaces it.
                _tween.Kill();
            }

            if (_fadeTween != null)
            {
                _fadeTween.Kill();
            }
            
            var isIn = IsIn();
            
            if (doFade)
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = canvasGroup;
                }

                // Example with duration 0.25 and fadeDurationPercent 0.5: the fade lasts 0.125.
                // Fading in starts at once. Fading out waits 0.25 - 0.125 = 0.125, so it ends
                // together with the scale.
                var totalTime = duration * fadeDurationPercent;
                float alpha;
                float toAlpha;
                float delay;
                
                if (isIn)
                { 
                    toAlpha = 1f;
                    alpha = 0;
                    // A negative value means no delay. Only a positive delay reaches SetDelay, so
                    // a percent of 1 (delay 0) also starts at once.
                    delay = -1f;
                }
                else
                {
                    toAlpha = 0f;
                    alpha = 1f;
                    delay = duration - totalTime;
                }

                // DOFade starts from the current alpha, so it is set here to the fade's start
                // value.
                _canvasGroup.alpha = alpha;
                _fadeTween = _canvasGroup.DOFade(toAlpha, totalTime).SetEase(Ease.Linear).SetUpdate(true);

                if (delay > 0)
                {
                    _fadeTween.SetDelay(delay);
                }
            }

            // Snap to the start scale first, since DOScale animates from the current scale.
            target.localScale = isIn ? MIN_SCALE : MAX_SCALE;

            if (splitScale)
            {
                // 开始 x 轴和 y 轴动画的持续时间
                var splitDuration = duration * xyDurationSplit;
                // 结束 x 轴和 y 轴动画的持续时间
                var remainDuration = duration - splitDuration;

                // Example with duration 0.25 and xyDurationSplit 0.25: x reaches its target in
                // 0.0625. DOScale then moves every axis over the remaining 0.1875, which in effect
                // animates only y and z, since x is already there.
                var xTween = target.DOScaleX(isIn ? MAX_SCALE.x : MIN_SCALE.x, splitDuration)
                    .SetEase(ease).SetUpdate(true);
                var yTween = target.DOScale(isIn ? MAX_SCALE : MIN_SCALE, remainDuration)
                    .SetEase(ease).SetUpdate(true);

                // A sequence runs its tweens on its own update, so it takes SetUpdate(true) too.
                _tween = DOTween.Sequence().SetUpdate(true)
                    .Append(xTween)
                    .Append(yTween)
                    .OnComplete(() =>
                    {
                        onComplete.Invoke();
                        // Reset after the caller's callback so the object shows at full size next
                        // time, even after scaling out.
                        target.localScale = MAX_SCALE;
                        if (doFade && _canvasGroup != null)
                        {
                            _canvasGroup.alpha = 1f;
                        }
                    });
            }
            else
            {
                _tween = target.DOScale(isIn ? MAX_SCALE : MIN_SCALE, duration)
                    .SetEase(ease).SetUpdate(true)
                    .OnComplete(() => 
                    {
                        onComplete.Invoke();
                        target.localScale = MAX_SCALE;
                        if (doFade && _canvasGroup != null)
                        {
                            _canvasGroup.alpha = 1f;
                        }
                    });
            }
        }

        public override void Kill()
        {
            if (_tween != null)
            {
                // Kill(true) completes the tween first, so OnComplete still invokes onComplete and
                // restores the scale.
                _tween.Kill(true);
                _tween = null;
            }

            if (_fadeTween != null)
            {
                _fadeTween.Kill(true);
                _fadeTween = null;

                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = 1f;
                }
            }
        }
    }

    public abstract class UIAnimSlideBase : UIAnimation
    {
        public enum Position
        {
            ScreenLeft,
            ScreenRight,
            ScreenTop,
            ScreenBottom
        }
        
        [Header("Slide")]
        public Ease ease = Ease.InOutCubic;
        public float duration = 0.25f;
        [Header("Fade")]
        public bool doFade = false;
        public float fadeDurationPercent = 0.5f;

        protected Tween _tween;
        protected Tween _fadeTween;

        protected CanvasGroup _canvasGroup;

        protected abstract bool IsIn();
        protected abstract Vector2 GetStartPosition(RectTransform rectTransform);
        protected abstract Vector2 GetEndPosition(RectTransform rectTransform);

        /// <summary>
        /// Offset of one full rect size from the anchored origin; for example, an 800-wide rect
        /// gives (800,0) for ScreenRight. Values outside the enum fall through to zero.
        /// </summary>
        protected Vector2 GetPosition(RectTransform rectTransform, Position position)
        {
            switch (position)
            {
                case Position.ScreenLeft:
                    return new Vector2(-rectTransform.rect.width, 0);
                case Position.ScreenRight:
                    return new Vector2(rectTransform.rect.width, 0);
                case Position.ScreenTop:
                    return new Vector2(0, rectTransform.rect.height);
                case Position.ScreenBottom:
                    return new Vector2(0, -rectTransform.rect.height);
            }

            return Vector2.zero;
        }

        public override void StartAnimation(Transform target, CanvasGroup canvasGroup, AnimationDelegate onComplete)
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            if (_fadeTween != null)
            {
                _fadeTween.Kill();
            }

            Vector2 fromPos;
            Vector2 toPos;
            
            if (doFade)
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = canvasGroup;
                }
                
                // Same fade timing as the scale base: fading out is delayed so it finishes with
                // the slide.
                var totalTime = duration * fadeDurationPercent;
                float alpha;
                float toAlpha;
                float delay;
                
                if (IsIn())
                { 
                    toAlpha = 1f;
                    alpha = 0;
                    delay = -1f;
                }
                else
                {
                    toAlpha = 0f;
                    alpha = 1f;
                    delay = duration - totalTime;
                }

                _canvasGroup.alpha = alpha;
                _fadeTween = _canvasGroup.DOFade(toAlpha, totalTime).SetUpdate(true);

                if (delay > 0)
                {
                    _fadeTween.SetDelay(delay);
                }
            }

            // The target must be a RectTransform; the as cast yields null otherwise.
            RectTransform rectTransform = target as RectTransform;
            // Captured before the snap to the start position and restored in OnComplete, so the
            // slide leaves the target where it was found.
            var originalPosition = rectTransform.anchoredPosition;

            fromPos = GetStartPosition(rectTransform);
            toPos = GetEndPosition(rectTransform);

            rectTransform.anchoredPosition = fromPos;
            _tween = rectTransform.DOAnchorPos(toPos, duration)
                .SetEase(ease).SetUpdate(true)
                .OnComplete(() =>
                {
                    onComplete.Invoke();
                    rectTransform.anchoredPosition = originalPosition;
                    if (doFade && _canvasGroup != null)
                    {
                        _canvasGroup.alpha = 1f;
                    }
                });
        }

        public override void Kill()
        {
            if (_tween != null)
            {
                // Completing the slide tween runs OnComplete, which calls onComplete and restores
                // originalPosition.
                _tween.Kill(true);
                _tween = null;
            }

            if (_fadeTween != null)
            {
                _fadeTween.Kill(true);
                _fadeTween = null;

                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = 1f;
                }
            }
        }
    }
}
