/*
 * Scriptable installer that sets up the whole diagnostics stack from serialized settings: the
 * reporter, the folder report builder and the view controller.
 */
using TalreLin.AccountServices.Installers;
using TalreLin.Diagnostics.Reports;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.Diagnostics.Installers
{
    [CreateAssetMenu(menuName = "TalreLin/Account Services/Create DiagnosticsScriptableInstaller", fileName = "DiagnosticsScriptableInstaller")]
    public class DiagnosticsScriptableInstaller : StandaloneScriptableInstaller<IDiagnosticsReporter>
    {
        [InjectOptional, SerializeField]
        protected DiagnosticsFolderReportBuilder.Settings reportBuilderSettings;
        [SerializeField]
        DiagnosticsReporter.Settings reporterSettings;
        
        public override void InstallBindings()
        {
            // Builder settings already bound by an enclosing container take precedence. The
            // serialized ones are bound only when no binding exists, which avoids a duplicate
            // binding.
            if (!Container.HasBinding(typeof(DiagnosticsFolderReportBuilder.Settings)))
            {
                Container.BindInstance(reportBuilderSettings);
            }

            // The reporter settings are restricted to DiagnosticsReporter so they are not injected
            // anywhere else.
            Container.BindInstance(reporterSettings).WhenInjectedInto<DiagnosticsReporter>();
            Container.BindInterfacesAndSelfTo<DiagnosticsReporter>().AsSingle();
            Container.BindInterfacesAndSelfTo<DiagnosticsFolderReportBuilder>().AsSingle();
            Container.BindInterfacesAndSelfTo<DiagnosticsReporterViewController>().AsSingle();
        }
    }
}
