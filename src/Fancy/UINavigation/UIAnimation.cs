using UnityEngine;

namespace Fancy.UINavigation
{
    /// <summary>
    /// An animation that shows or hides a UIAnimationBehaviour's content and calls back at its end.
    /// </summary>
    public abstract class UIAnimation : MonoBehaviour
    {
        public delegate void AnimationDelegate();

        public abstract void StartAnimation(Transform target, CanvasGroup canvasGroup, AnimationDelegate onComplete);

        public abstract void Kill();
    }
}
