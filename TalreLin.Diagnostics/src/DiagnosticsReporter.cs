/*
 * Builds a zip report of a message with diagnostic files and posts it to an endpoint.
 * DiagnosticsFolderReportBuilder writes report.json, holding the message and its metadata, then
 * copies every file under a folder below persistentDataPath into a files/ directory of the
 * archive. DiagnosticsReporter posts those bytes as application/zip with a timeout. It turns
 * connection errors into DiagnosticsReporterNetworkException and any other request error into
 * DiagnosticsReporterException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace TalreLin.Diagnostics.Reports
{
    public interface IDiagnosticsReporter
    {
        UniTask Report(string message, CancellationToken cancellationToken = default);
    }

    public interface IDiagnosticsReportBuilder
    {
        byte[] Build(string message);
    }

    public class DiagnosticsReporterException : Exception
    {
        public DiagnosticsReporterException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Derives from DiagnosticsReporterException, so a single catch of the base type handles both
    /// failures.
    /// </summary>
    public class DiagnosticsReporterNetworkException : DiagnosticsReporterException
    {
        public DiagnosticsReporterNetworkException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Posts the built report to the endpoint, as a zip archive.
    /// </summary>
    public class DiagnosticsReporter : IDiagnosticsReporter
    {
        [Serializable]
        public class Settings
        {
            public string endpoint;
            /// <summary>
            /// UnityWebRequest.timeout counts seconds.
            /// </summary>
            public int timeout = 30;
        }

        private readonly IDiagnosticsReportBuilder reportBuilder;
        private readonly Settings settings;

        public DiagnosticsReporter(IDiagnosticsReportBuilder reportBuilder, Settings settings)
        {
            this.reportBuilder = reportBuilder;
            this.settings = settings;
        }

        /// <summary>
        /// Keeps the default 30-second timeout.
        /// </summary>
        public DiagnosticsReporter(IDiagnosticsReportBuilder reportBuilder, string endpoint)
            : this(reportBuilder, new Settings { endpoint = endpoint })
        {
        }

        /// <summary>
        /// Throws DiagnosticsReporterNetworkException when the endpoint can't be reached, and
        /// DiagnosticsReporterException when it answers with an error.
        /// </summary>
        public async UniTask Report(string message, CancellationToken cancellationToken = default)
        {
            // Build runs synchronously here, reading every file before the request starts and
            // before the cancellation token is observed.
            var upload = new UploadHandlerRaw(reportBuilder.Build(message)) { contentType = "application/zip" };
            using var request = new UnityWebRequest(settings.endpoint, "POST", new DownloadHandlerBuffer(), upload) { timeout = settings.timeout };
            try
            {
                // ToUniTask raises UnityWebRequestException when the result is not Success.
                // Cancellation raises OperationCanceledException instead, which neither catch
                // handles, so it passes through unwrapped.
                await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
            }
            catch (UnityWebRequestException e) when (e.Result == UnityWebRequest.Result.ConnectionError)
            {
                throw new DiagnosticsReporterNetworkException("The diagnostics endpoint can't be reached", e);
            }
            catch (UnityWebRequestException e)
            {
                // Reached for the remaining error results, such as an HTTP error status or a
                // data-processing error.
                throw new DiagnosticsReporterException("The diagnostics endpoint refused the report", e);
            }
        }
    }

    /// <summary>
    /// A report of the message with its metadata (report.json) and every file of the folder, a path
    /// under Application.persistentDataPath.
    /// </summary>
    public class DiagnosticsFolderReportBuilder : IDiagnosticsReportBuilder
    {
        [Serializable]
        public class Settings
        {
            public string folder = "Logs";
        }

        private readonly Settings settings;

        public DiagnosticsFolderReportBuilder(Settings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Virtual, so a subclass can add entries. Keys must be distinct, because ToDictionary
        /// throws on duplicates.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, string>> GetMetadata()
        {
            yield return new KeyValuePair<string, string>("platform", Application.platform.ToString());
        }

        public byte[] Build(string message)
        {
            using var zip = new MemoryStream();
            // The archive must be disposed before ToArray, since disposal writes the zip's central
            // directory. Without it the bytes would not form a readable zip.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
            {
                // Serializes to {"message": ..., "metadata": {"platform": ...}}.
                var report = new { message, metadata = GetMetadata().ToDictionary(entry => entry.Key, entry => entry.Value) };
                // The writer is closed before further entries are added, because an archive in
                // Create mode lets only one entry stream be open at a time.
                using (var writer = new StreamWriter(archive.CreateEntry("report.json").Open()))
                {
                    writer.Write(JsonConvert.SerializeObject(report));
                }
                var folder = Path.Combine(Application.persistentDataPath, settings.folder);
                // A missing folder leaves the archive with report.json only.
                if (Directory.Exists(folder))
                {
                    foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        // Keeps subfolders and uses forward slashes inside the zip, for example a
                        // Windows relative path "sub\a.log" becomes "files/sub/a.log".
                        archive.CreateEntryFromFile(file, "files/" + Path.GetRelativePath(folder, file).Replace('\\', '/'));
                    }
                }
            }
            // MemoryStream.ToArray still works after the archive has closed the stream.
            return zip.ToArray();
        }
    }
}
