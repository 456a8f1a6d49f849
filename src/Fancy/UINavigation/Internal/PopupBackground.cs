/*
 * Keeps one stretched image on the persistent canvas that fades to a popup's background colour and
 * back to clear, on unscaled time. It is shown only while its object is active: fading in
 * activates it, and only the end of a fade-out deactivates it. Each fade kills the running one, so
 * a fade-in cut into a fade-out keeps it on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fancy.UINavigation.Internal
{
    /// <summary>
    /// The full-screen image on the PersistentCanvas that popups share as their background.
    /// </summary>
    public class PopupBackground : MonoBehaviour
    {
        public const float FADE_TIME = 0.25f;

        private Image _image;

        public static PopupBackground Create()
        {
            var backgroundObj = new GameObject("Popup Background");
            var background = backgroundObj.AddComponent<PopupBackground>();
            background._image = backgroundObj.AddComponent<Image>();
            background._image.color = Color.clear;
            var rect = background._image.rectTransform;
            // Anchors at both corners with a zero size delta stretch the image over its parent.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            PersistentCanvas.Instance.AddChild(backgroundObj);
            // Left inactive so that IsShown is false until the first fade-in.
            backgroundObj.SetActive(false);
            return background;
        }

        /// <summary>
        /// Fades in to the popup's backgroundColor, drawn just under the popup when both are on
        /// the same canvas.
        /// </summary>
        public void FadeInAsBackground(UIPopupBehaviour popup)
        {
            if (popup.transform.parent == transform.parent)
            {
                // Moving to the end first stops this object from shifting the popup's index. With
                // children Bg A B P C, it gives A B P C Bg, P is at 2, and setting index 2 gives A
                // B Bg P C. Without this step P stays at 3 and the background lands above it.
                transform.SetAsLastSibling();
                transform.SetSiblingIndex(popup.transform.GetSiblingIndex());
            }

            if (!IsShown())
            {
                // Only a hidden background starts from clear; a shown one blends from its current
                // colour.
                _image.color = Transparent(popup.backgroundColor);
                gameObject.SetActive(true);
            }
            // Kills a fade-out whose completion would otherwise deactivate the image mid fade-in.
            _image.DOKill();
            _image.DOColor(popup.backgroundColor, FADE_TIME).SetUpdate(true);
        }

        public void FadeOut()
        {
            _image.DOKill();
            // Fades only the alpha, keeping the current colour's red, green and blue.
            _image.DOColor(Transparent(_image.color), FADE_TIME).SetUpdate(true)
                .OnComplete(() => gameObject.SetActive(false));
        }

        public bool IsShown()
        {
            return gameObject.activeSelf;
        }

        private static Color Transparent(Color color)
        {
            return new Color(color.r, color.g, color.b, 0);
        }
    }
}
