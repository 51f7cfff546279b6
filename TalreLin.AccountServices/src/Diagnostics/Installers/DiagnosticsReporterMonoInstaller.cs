/*
 * Scene installer that binds the diagnostics reporter, using the serialized endpoint, together
 * with its view controller. On mobile platforms and in the editor it also tells the OAuth deep
 * link listener to ignore the app's diagnostics URL and installs the diagnostics deep link
 * listener.
 */
using UnityEngine;
using VALROVIA.Backend.OAuth;
using Zenject;

namespace TalreLin.AccountServices.Diagnostics.Installers
{
    public class DiagnosticsReporterMonoInstaller : MonoInstaller
    {
        [SerializeField]
        private string endpoint;

        [Inject]
        private DeepLinkListener oauthDeepLinkListener;

        [Header("Debug")]
        [Tooltip("Check the debug field to simulate a deeplink")]
        [SerializeField]
        private string debugUrl;

        [SerializeField]
        private bool debug;

        public override void InstallBindings()
        {
            DiagnosticsReporterInstaller.Install(Container, endpoint);
            DiagnosticsReporterViewControllerInstaller.Install(Container);

            if (Application.isMobilePlatform || Application.isEditor)
            {
                oauthDeepLinkListener.IgnoreUrl(BuildEnv.instance.GetPref("BUILD_CUSTOM_URI_SCHEME") + "://diagnostics");
                DiagnosticsReporterDeepLinkInstaller.Install(Container);
            }
        }

        private void OnValidate()
        {
            // Ticking debug in the inspector works as a one-shot button: it clears itself and
            // replays debugUrl through the deep link manager.
            if (Application.isEditor && debug)
            {
                debug = false;
                // The container is injected only while the game runs; before that the tick does nothing.
                Container?.Resolve<DeepLinkManager>().SimulateDeepLink(debugUrl);
            }
        }
    }
}
