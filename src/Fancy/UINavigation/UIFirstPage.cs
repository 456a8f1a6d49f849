using UnityEngine;
using Fancy.UINavigation.Internal;

namespace Fancy.UINavigation
{
    /// <summary>
    /// Makes the page on this object the first page of the navigation.
    /// </summary>
    [RequireComponent(typeof(UIPageBehaviour))]
    public class UIFirstPage : MonoBehaviour
    {
        void Awake()
        {
            PageNavigation.SetFirstPage(GetComponent<UIPageBehaviour>());
        }
    }
}
