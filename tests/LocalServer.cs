/*
 * Serves HTTP on a free loopback port from a background task. Each request's method, path,
 * Authorization header and body are recorded first, then the caller's handler supplies the status
 * and text body. Tests point the code under test at Url and read Requests afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// An HTTP server on this machine for the outside servers the code talks to; every request is
    /// kept with its headers and body, and the handler answers it.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<(string Method, string Path, string Authorization, byte[] Body)> Requests = new List<(string, string, string, byte[])>();
        public string Url { get; }

        public LocalServer(Func<HttpListenerRequest, (int Status, string Body)> handler)
        {
            // Binding to port 0 makes the system pick a free port. The probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint) probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = new MemoryStream();
                    // The body is read to the end here, so the handler receives a request whose
                    // input stream has already been consumed; the bytes are kept in Requests.
                    context.Request.InputStream.CopyTo(body);
                    // The list is filled on the listener's task and read by the test thread, hence
                    // the lock.
                    lock (Requests)
                        Requests.Add((context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body.ToArray()));
                    var (status, text) = handler(context.Request);
                    context.Response.StatusCode = status;
                    // Disposing the writer closes the response stream, which completes the
                    // response.
                    using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(text);
                }
            });
        }

        public void Dispose() => listener.Close();
    }
}
