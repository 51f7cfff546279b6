/*
 * Binds the diagnostics deep link listener as a single instance under its own type and its
 * interfaces, so a deep link manager that collects IDeepLinkListener instances receives it.
 */
using Zenject;

namespace TalreLin.AccountServices.Diagnostics.Installers
{
    public class DiagnosticsReporterDeepLinkInstaller : Installer<DiagnosticsReporterDeepLinkInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<DiagnosticsReporterDeepLinker>().AsSingle();
        }
    }
}
