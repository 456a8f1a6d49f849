// Stand-in for the tweening library (DG.Tweening): settings and the shortcuts that start tweens.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// A Sequence ignores this ease in this stub, since its Step never evaluates it, unlike
        /// DOTween, which eases a sequence as a whole.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        /// <summary>
        /// With isIndependentUpdate the tween runs on unscaled time.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// A Sequence ignores this delay in this stub, since its own Step never reads it, unlike
        /// DOTween, which delays a sequence's start.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener<Quaternion> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener<Quaternion>(target, () => target.rotation, v => target.rotation = v, Quaternion.SlerpUnclamped, endValue, duration);
        }

        public static Tweener<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Vector3.LerpUnclamped, endValue, duration);
        }

        public static Tweener<float> DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener<float>(target, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), Lerp, endValue, duration);
        }

        public static Tweener<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, (a, b, t) => a + (b - a) * t, endValue, duration);
        }

        public static Tweener<float> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener<float>(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), Lerp, endValue, duration);
        }

        public static Tweener<Color> DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener<Color>(target, () => target.color, v => target.color = v, Color.LerpUnclamped, endValue, duration);
        }

        public static Tweener<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener<float>(target, () => target.alpha, v => target.alpha = v, Lerp, endValue, duration);
        }

        /// <summary>
        /// Kills the tweens that run on this target.
        /// </summary>
        public static void DOKill(this Component target) => DOTween.KillTarget(target);

        static float Lerp(float a, float b, float t) => a + (b - a) * t;
    }
}
