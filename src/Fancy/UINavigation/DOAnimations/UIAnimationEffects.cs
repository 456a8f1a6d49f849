/*
 * Concrete entering and leaving UI animations. The colour and fade variants only fix their start
 * and end values in Awake. The scale variants just report their direction through IsIn. The slide
 * variants also supply the anchored start and end positions that UIAnimSlideBase tweens between.
 * Each In and Out pair swaps the same two values.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fancy.UINavigation.DOAnimations
{
    public class UIAnimColorIn : UIAnimColorBase
    {
        protected override void Awake()
        {
            // Starts from the configured colour and ends at whatever colour the graphic has when
            // Awake runs.
            _fromColor = color;
            _toColor = graphic.color;
        }
    }

    public class UIAnimColorOut : UIAnimColorBase
    {
        protected override void Awake()
        {
            // Mirror of UIAnimColorIn: the graphic's colour at Awake is the start, and the
            // configured colour is the end.
            _fromColor = graphic.color;
            _toColor = color;
        }
    }

    public class UIAnimFadeIn : UIAnimFadeBase
    {
        protected override void Awake()
        {
            _fromAlpha = 0;
            _toAlpha = 1;
        }
    }

    public class UIAnimFadeOut : UIAnimFadeBase
    {
        protected override void Awake()
        {
            _fromAlpha = 1;
            _toAlpha = 0;
        }
    }


    public class UIAnimScaleIn : UIAnimScaleBase
    {
        protected override bool IsIn() => true;
    }

    public class UIAnimScaleOut : UIAnimScaleBase
    {
        protected override bool IsIn() => false;
    }


    public class UIAnimSlideIn : UIAnimSlideBase
    {
        public Position fromPosition = Position.ScreenRight;

        protected override bool IsIn()
        {
            return true;
        }

        protected override Vector2 GetStartPosition(RectTransform rectTransform)
        {
            // Enters from one rect width or height off the anchored origin and ends at anchored
            // (0,0), not at the position the target had before.
            return GetPosition(rectTransform, fromPosition);
        }

        protected override Vector2 GetEndPosition(RectTransform rectTransform)
        {
            return new Vector2(0, 0);
        }
    }

    public class UIAnimSlideOut : UIAnimSlideBase
    {
        public Position toPosition = Position.ScreenRight;

        protected override bool IsIn()
        {
            return false;
        }

        protected override Vector2 GetStartPosition(RectTransform rectTransform)
        {
            return new Vector2(0, 0);
        }

        protected override Vector2 GetEndPosition(RectTransform rectTransform)
        {
            return GetPosition(rectTransform, toPosition);
        }
    }
}
