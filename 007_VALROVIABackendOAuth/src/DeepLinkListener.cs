using System.Collections.Generic;

namespace VALROVIA.Backend.OAuth
{
    /// <summary>
    /// Listens for the OAuth redirect deep links; the URLs given to IgnoreUrl are left to others.
    /// </summary>
    public class DeepLinkListener
    {
        private readonly List<string> ignoredUrls = new List<string>();

        public void IgnoreUrl(string url)
        {
            ignoredUrls.Add(url);
        }
    }
}
