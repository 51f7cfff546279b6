/*
 * Binds the diagnostics view controller as a single instance under its own type and its
 * interfaces. This includes IDisposable, so the container disposes it.
 */
using Zenject;

namespace TalreLin.AccountServices.Diagnostics.Installers
{
    public class DiagnosticsReporterViewControllerInstaller : Installer<DiagnosticsReporterViewControllerInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<DiagnosticsReporterViewController>().AsSingle();
        }
    }
}
