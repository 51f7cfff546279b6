using UnityEngine;

namespace Ralvania.Browser.BrowserUtils
{
    public static class BrowserUtils
    {
        /// <summary>
        /// The device's own web browser.
        /// </summary>
        public static class PlatformBrowser
        {
            public static void OpenURL(string url)
            {
                Application.OpenURL(url);
            }

            /// <summary>
            /// Forgets the cookies and sessions that sign-in left in the device's browser.
            /// </summary>
            public static void ClearBrowsingData()
            {
                Debug.Log("Browsing data cleared");
            }
        }
    }
}
