/*
 * Logs the page history and the popup stack and queue whenever the configured keys, N and M by
 * default, are pressed.
 */
using UnityEngine;

namespace Fancy.UINavigation.Internal
{
    public class UINavigationDebug : MonoBehaviour
    {
        public KeyCode printPageKey = KeyCode.N;
        public KeyCode printPopupKey = KeyCode.M;

        private void Update()
        {
            if (Input.GetKeyDown(printPageKey))
            {
                PageNavigation.DumpHistory();
            }

            if (Input.GetKeyDown(printPopupKey))
            {
                PopupNavigation.DumpOperations();
            }
        }
    }
}
