/*
 * Runs the user-facing flow for a diagnostics report: an optional yes/no dialog, then the upload,
 * then a confirmation or an error dialog. An internal token source, cancelled in Dispose, is
 * linked with each caller's token, so disposal aborts any flow in progress. Error dialogs are
 * skipped once that source has been cancelled. OnSendDiagnosticReport fires after each successful
 * upload.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using TalreLin.AccountServices.Localization;
using System.Threading;
using Ralvania.Family.UserDialogSystem;
using TalreLin.AccountServices.UserDialog.Choice;
using TalreLin.Diagnostics.Reports;

namespace TalreLin.AccountServices.Diagnostics
{
    public class DiagnosticsReporterViewController : IDisposable
    {
        private readonly IDiagnosticsReporter diagnosticsReporter;
        private readonly IUserDialogManager userDialogManager;

        /// <summary>
        /// Plain delegate field: assigning to it with = replaces any handlers already attached.
        /// </summary>
        public Action OnSendDiagnosticReport;

        /// <summary>
        /// The dialog strings are looked up each time they are read, so they follow whatever
        /// language localization currently holds.
        /// </summary>
        private static string NoConnexion_Message => LegacyLocalizationManager.Get("TalreLin.Dialog.NoConnexion.Message");
        private static string SomethingWrong_Message => LegacyLocalizationManager.Get("TalreLin.Dialog.SomethingWrong.Message");
        private static string Yes => LegacyLocalizationManager.Get("TalreLin.Yes");
        private static string No => LegacyLocalizationManager.Get("TalreLin.No");
        private static string Ok => LegacyLocalizationManager.Get("TalreLin.Ok");
        private static string SendBug => LegacyLocalizationManager.Get("TalreLin.DiagnosticsReporter.ButtonTitle");
        private static string SendBugQuestion => LegacyLocalizationManager.Get("TalreLin.DiagnosticsReporter.PopupTitle");
        private static string SendBugConfirmation => LegacyLocalizationManager.Get("TalreLin.DiagnosticsReporter.Confirm");

        /// <summary>
        /// Owned by this controller and cancelled in Dispose. Every SendReport call links to it.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public DiagnosticsReporterViewController(IDiagnosticsReporter diagnosticsReporter, IUserDialogManager userDialogManager)
        {
            this.diagnosticsReporter = diagnosticsReporter;
            this.userDialogManager = userDialogManager;
        }

        public async UniTask SendReport(String message, bool confirmation = true, CancellationToken cancellationToken = default)
        {
            // The linked source fires when either the caller's token or the controller's token is
            // cancelled, and the using declaration disposes it when the method exits.
            using var linkedCancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationTokenSource.Token);
            var linkedCancellation = linkedCancellationSource.Token;

            try
            {
                if (confirmation)
                {
                    // Cancellation of the dialog becomes a flag instead of an exception. Both
                    // cancelling and declining end the flow with nothing sent.
                    var (cancelled, accepted) = await userDialogManager.RequestChoice(SendBug, SendBugQuestion, Yes, No)
                        .ToUniTask(cancellationToken: linkedCancellation)
                        .SuppressCancellationThrow();
                    if (cancelled || !accepted)
                        return;
                }

                // Cancellation during the upload is not suppressed, so an
                // OperationCanceledException reaches the caller. Only the two reporter exception
                // types below are caught.
                await diagnosticsReporter.Report(message, linkedCancellation);
                // The confirmation dialog is started without being awaited, so the event below
                // fires while the dialog is still showing. The dialog uses only the caller's
                // token, not the linked one.
                userDialogManager.RequestChoice(SendBug, SendBugConfirmation, Ok).ToUniTask(cancellationToken: cancellationToken).SuppressCancellationThrow();
                OnSendDiagnosticReport?.Invoke();
            }
            catch (DiagnosticsReporterNetworkException)
            {
                // Checking the controller's own token skips the no-connection dialog after Dispose
                // has cancelled it.
                if (!cancellationTokenSource.IsCancellationRequested)
                    await userDialogManager.RequestChoice(SendBug, NoConnexion_Message, Ok).ToUniTask(cancellationToken: linkedCancellation).SuppressCancellationThrow();
            }
            catch (DiagnosticsReporterException e)
            {
                // Any other reporter failure shows the generic error dialog, again only while the
                // controller has not been disposed.
                if (!cancellationTokenSource.IsCancellationRequested)
                    await userDialogManager.RequestChoice(SendBug, SomethingWrong_Message, Ok).ToUniTask(cancellationToken: linkedCancellation).SuppressCancellationThrow();
            }
        }


        public void Dispose()
        {
            // Cancelling first aborts any SendReport in flight through its linked token, and only
            // then is the source disposed.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }
    }
}
