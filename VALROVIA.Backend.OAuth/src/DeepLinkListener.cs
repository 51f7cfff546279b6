// Stand-in: the OAuth browser sign-in that would read the ignored URLs is not rebuilt
// (OAuthManagerStub stands in for the sign-in), so nothing reads what this keeps.
using System.Collections.Generic;

namespace VALROVIA.Backend.OAuth
{
    /// <summary>
    /// Keeps the deep links that the OAuth sign-in leaves to other listeners.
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
