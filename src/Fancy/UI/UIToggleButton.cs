/*
 * Switches a toggle's background sprite between onColor and offColor and moves the handle to
 * +handleOffsetX or -handleOffsetX on its anchored x, either with a tween or at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fancy.UI {
    [RequireComponent(typeof(Button))]
    public class UIToggleButton : MonoBehaviour {
        public Image         stateColor;
        public Sprite        onColor;
        public Sprite        offColor;
        public float         handleOffsetX  = 40f;
        public float         animationTime  = 0.2f;
        public RectTransform handle;

        public void SetOn(bool onState, bool animated = true) {
            stateColor.sprite = onState ? onColor : offColor;

            var offsetX = onState ? handleOffsetX : -handleOffsetX;

            if (animated) {
                // Stops any tween still running, so quick repeated toggles don't leave two tweens
                // moving the same x.
                handle.DOKill();
                handle.DOAnchorPosX(offsetX, animationTime);
            } else {
                // anchoredPosition is a struct value, so the edited copy must be assigned back.
                var handlePos = handle.anchoredPosition;
                handlePos.x             = offsetX;
                handle.anchoredPosition = handlePos;
            }
        }
    }
}
