using UnityEngine;

namespace Fancy.UINavigation.Test
{
    public class UITestCanvas : MonoBehaviour
    {
        /// <summary>
        /// Preview helper: shows the first child page and makes it the first page, or else shows
        /// the first popup, without animation. Hidden (inactive) children are found too.
        /// </summary>
        void Awake()
        {
            var page = GetComponentInChildren<UIPageBehaviour>(true);
            if(page != null) {
                if(page.GetComponent<UIFirstPage>() == null) {
                    page.gameObject.AddComponent<UIFirstPage>();
                }

                page.Show(false);
                return;
            }

            var popup = GetComponentInChildren<UIPopupBehaviour>(true);
            if(popup != null) {
                popup.Show(false);
                return;
            }
        }
    }
}
