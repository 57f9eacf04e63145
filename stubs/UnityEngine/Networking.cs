// Stand-in for Unity's UnityWebRequest (UnityEngine.dll): real HTTP; see README.md.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly HttpMethod method;
        readonly byte[] form;

        UnityWebRequest(string url, HttpMethod method, byte[] form)
        {
            this.url = url;
            this.method = method;
            this.form = form;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, HttpMethod.Get, null);

        // The form goes url-encoded.
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, HttpMethod.Post, formData.data);

        // Percent-encodes a query value; null stays null.
        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s);

        // Each Send releases its connection when the answer is in, so nothing is left to free.
        public void Dispose() { }

        // True only when no answer came; an HTTP error status is an answer.
        public bool isError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        // The request runs off the main thread; the operation is done when the answer (or the
        // failure) is in.
        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var handler = new SocketsHttpHandler { ConnectCallback = Connect, UseProxy = false };
                    using (var client = new HttpClient(handler))
                    using (var request = new HttpRequestMessage(method, url))
                    {
                        if (form != null)
                        {
                            request.Content = new ByteArrayContent(form);
                            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        using (HttpResponseMessage response = await client.SendAsync(request))
                            downloadHandler.text = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                    isError = true;
                }
                op.Finish();
            });
            return op;
        }

        // Names listed in UNITY_HOSTS (name=address[,name=address]) go to their address, as a
        // hosts file would; the request keeps its URL and Host header.
        static async ValueTask<Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
        {
            DnsEndPoint target = context.DnsEndPoint;
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                await socket.ConnectAsync(LookUp(target.Host) ?? target.Host, target.Port, token);
                return new NetworkStream(socket, true);
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }

        static string LookUp(string name)
        {
            foreach (string entry in (Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "").Split(','))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), name, StringComparison.OrdinalIgnoreCase))
                    return entry.Substring(eq + 1).Trim();
            }
            return null;
        }
    }
}
