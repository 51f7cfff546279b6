/*
 * Deep link listener that sends a diagnostics report without asking for confirmation whenever the
 * URL contains "diagnostics".
 */
using System;
using UnityEngine;

namespace TalreLin.AccountServices.Diagnostics
{
    public class DiagnosticsReporterDeepLinker : IDeepLinkListener
    {
        private readonly DiagnosticsReporterViewController diagnosticReporter;

        public DiagnosticsReporterDeepLinker(DiagnosticsReporterViewController diagnosticReporter)
        {
            this.diagnosticReporter = diagnosticReporter;
        }

        public void OnDeepLinkActivated(string uri)
        {
            // The match is a case-sensitive substring test anywhere in the URL, including the path
            // or query.
            if (uri.Contains("diagnostics"))
                diagnosticReporter.SendReport("Send report from deep link", false);
        }
    }
}
