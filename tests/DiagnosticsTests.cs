/*
 * Tests the diagnostics reporter end to end. The constructor installs the reporter's Mono
 * installer with an endpoint on a LocalServer that answers 500 on /broken and 200 elsewhere, so
 * each report arrives as a zipped request body that Report unpacks into its report.json object.
 * Dialogs are read through Scene.Message and answered with Scene.Answer. Because sending is
 * asynchronous, Host.Until waits on the server's request count. The cases cover deep links,
 * confirmation and session metadata, failure dialogs, teacher-access gating in the Mono command,
 * and the standalone scriptable installer.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TalreLin.AccountServices.Diagnostics;
using TalreLin.AccountServices.Diagnostics.Installers;
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.Profiles;
using Ralvania.Profiles;
using Ralvania.Profiles.Storage;
using TalreLin.Diagnostics.Reports;
using UnityEngine;
using VALROVIA.LoginAccess;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class DiagnosticsTests
    {
        readonly LocalServer server = new LocalServer(request => (request.Url.AbsolutePath == "/broken" ? 500 : 200, ""));
        readonly Scene scene;

        public DiagnosticsTests()
        {
            scene = new Scene();
            Application.isEditor = true;
            var installer = Scene.Add<DiagnosticsReporterMonoInstaller>();
            // Injecting the scene container before the manual InstallBindings call fills the
            // installer's injected Container field first.
            Host.Configure(installer, $"{{'endpoint':'{server.Url}report'}}");
            scene.Container.Inject(installer);
            installer.InstallBindings();
        }

        static string Text(string key) => LegacyLocalizationManager.Get(key);

        /// <summary>
        /// Reads the index-th request the server received as a zip archive and parses its
        /// report.json entry.
        /// </summary>
        JObject Report(int index)
        {
            using var zip = new ZipArchive(new MemoryStream(server.Requests[index].Body));
            return JObject.Parse(new StreamReader(zip.GetEntry("report.json").Open()).ReadToEnd());
        }

        [Fact]
        public async Task DeepLinksReachEveryListenerAndADiagnosticsLinkSendsAReportUnasked()
        {
            // The launch URL is set before Start, so the diagnostics link present at startup sends
            // the first report with no dialog answered.
            Application.absoluteURL = "talrelin://diagnostics";
            scene.Start();
            await Host.Until(() => server.Requests.Count == 1);
            Application.ActivateDeepLink("talrelin://profile");
            // The query string does not stop the link from being recognised: it yields the second
            // report, with a fixed message.
            Application.ActivateDeepLink("talrelin://diagnostics?from=mail");
            await Host.Until(() => server.Requests.Count == 2);
            Assert.Equal("Send report from deep link", (string) Report(1)["message"]);
            // Application state is static, so the launch URL is cleared to keep later tests from
            // starting with the link.
            Application.absoluteURL = "";
        }

        [Fact]
        public async Task AConfirmedReportCarriesTheSessionsMetadataAndIsAcknowledged()
        {
            scene.Start();
            // Login, a stored profile and an opened session supply the user, user type and profile
            // that the report metadata is checked against.
            await scene.Resolve<ILoginAccessController>().Login();
            scene.Resolve<ProfileManager>().SetState(new ProfileManagerState { profiles = { new Profile("p1", "Ana") } });
            scene.Resolve<ProfileSessionCommandManager>().Open("p1");
            var controller = scene.Resolve<DiagnosticsReporterViewController>();
            var sent = 0;
            controller.OnSendDiagnosticReport = () => sent++;

            // The confirmation popup shows its title first; answering false completes the call,
            // and the later count of one request proves that nothing was sent.
            var refused = controller.SendReport("No thanks").AsTask();
            Assert.Equal(Text("TalreLin.DiagnosticsReporter.PopupTitle"), Scene.Message);
            Scene.Answer(false);
            await refused;

            var sending = controller.SendReport("Stuck on level 3").AsTask();
            Scene.Answer(true);
            await sending;
            // Only the confirmed report reached the server, and OnSendDiagnosticReport ran exactly
            // once.
            Assert.Equal((1, 1), (server.Requests.Count, sent));
            var metadata = Report(0)["metadata"];
            Assert.Equal(("u1", "AuthentifiedUser", "p1", "LinuxPlayer"),
                ((string) metadata["userId"], (string) metadata["userType"], (string) metadata["currentProfile"], (string) metadata["platform"]));
            // After a successful send, a confirmation message is shown.
            Assert.Equal(Text("TalreLin.DiagnosticsReporter.Confirm"), Scene.Message);
        }

        [Theory]
        [InlineData("http://127.0.0.1:9/", "TalreLin.Dialog.NoConnexion.Message")]
        [InlineData(null, "TalreLin.Dialog.SomethingWrong.Message")]
        public async Task FailuresAreToldInADialog(string endpoint, string message)
        {
            scene.Start();
            var reporter = new DiagnosticsReporter(scene.Resolve<IDiagnosticsReportBuilder>(), endpoint ?? server.Url + "broken");
            // With false there is no confirmation question first: the first choice dialog to
            // appear already holds the failure message.
            var sending = new DiagnosticsReporterViewController(reporter, scene.Resolve<Ralvania.Family.UserDialogSystem.IUserDialogManager>()).SendReport("x", false).AsTask();
            await Host.Until(() => Object.FindObjectOfType<TalreLin.AccountServices.UserDialog.Choice.ChoiceUserDialog>() != null);
            Assert.Equal(Text(message), Scene.Message);
            Scene.Answer(true);
            await sending;
        }

        [Theory]
        [InlineData(false, false, 1)]
        [InlineData(true, true, 1)]
        [InlineData(true, false, 0)]
        public async Task TheMonoCommandAsksForTeacherAccessWhenControlled(bool accessControl, bool teacher, int reports)
        {
            var command = Scene.Add<DiagnosticsReporterMonoCommand>();
            // accessControl is a non-public field, so Host.Set writes it before the command
            // starts.
            Host.Set(command, "accessControl", accessControl);
            scene.Start(command);
            command.Send();
            if (accessControl)
            {
                Assert.Equal(Text("TalreLin.TeacherAccess.Question"), Scene.Message);
                Scene.Answer(teacher);
            }
            if (reports > 0)
            {
                await Host.Until(() => Object.FindObjectOfType<TalreLin.AccountServices.UserDialog.Choice.ChoiceUserDialog>() != null);
                Scene.Answer(true);
                await Host.Until(() => server.Requests.Count == 1);
                Assert.Equal("Sent from Test", (string) Report(0)["message"]);
            }
            // The delay gives a send that should not happen time to reach the server before the
            // count is checked.
            await Task.Delay(100);
            Assert.Equal(reports, server.Requests.Count);
        }

        [Fact]
        public async Task TheStandaloneScriptableInstallerOffersItsOwnReporter()
        {
            scene.Start();
            var installer = ScriptableObject.CreateInstance<DiagnosticsScriptableInstaller>();
            Host.Configure(installer, $"{{'reporterSettings':{{'endpoint':'{server.Url}report'}}}}");
            // InstallStandalone hands back a reporter that posts to its own reporterSettings
            // endpoint, not to the one set in the constructor.
            await installer.InstallStandalone(scene.Container).Report("From the standalone reporter");
            Assert.Equal("From the standalone reporter", (string) Report(0)["message"]);
        }
    }
}
