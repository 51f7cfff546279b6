/*
 * Installer whose one argument is the report endpoint. It binds the account folder report builder
 * and the diagnostics reporter as single instances.
 */
using TalreLin.Diagnostics.Reports;
using Zenject;

namespace TalreLin.AccountServices.Diagnostics.Installers
{
    public class DiagnosticsReporterInstaller : Installer<string, DiagnosticsReporterInstaller>
    {
        [Inject]
        private string endpoint;

        public override void InstallBindings()
        {
            // The conditional binding keeps this plain string from being injected into any type
            // other than DiagnosticsReporter.
            Container.BindInstance(endpoint).WhenInjectedInto<DiagnosticsReporter>();
            Container.BindInterfacesTo<Diagnostics.DiagnosticsFolderReportBuilder>().AsSingle();
            Container.BindInterfacesAndSelfTo<DiagnosticsReporter>().AsSingle();
        }
    }
}
