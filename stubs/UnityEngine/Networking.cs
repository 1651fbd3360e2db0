// Stand-in for Unity's web access: UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest, over real HTTP (and file:// paths).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class Fetch
    {
        /// <summary>
        /// Every request here times out after ten seconds, unlike UnityWebRequest, whose timeout
        /// defaults to 0, meaning none.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AutomaticDecompression = DecompressionMethods.All }) { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public long status;
        public string reason;
        public byte[] bytes;
        public string failure;

        public Fetch(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        string path = Uri.UnescapeDataString(url.Substring(7));
                        if (!File.Exists(path))
                        {
                            failure = "Couldn't open file " + path;
                            return;
                        }
                        bytes = method == "HEAD" ? new byte[0] : await File.ReadAllBytesAsync(path);
                        status = 200;
                        return;
                    }
                    using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null)
                        request.Content = new ByteArrayContent(body);
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (h.Key != "Accept-Encoding")
                                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using HttpResponseMessage response = await client.SendAsync(request);
                    status = (long)response.StatusCode;
                    reason = response.ReasonPhrase;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e)
                {
                    // Every failure other than a timeout gives this one message whatever its
                    // cause, where Unity reports errors such as an unresolved host separately.
                    failure = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
            });
        }

        public bool IsDone => task.IsCompleted;

        public void Wait()
        {
            if (!task.Wait(TimeSpan.FromSeconds(10)) && failure == null)
                failure = "Request timeout";
        }

        public bool HttpError => failure == null && status >= 400;
    }

    public class DownloadHandler
    {
        internal Fetch fetch;

        public string text => fetch?.bytes == null ? null : System.Text.Encoding.UTF8.GetString(fetch.bytes);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
        internal override void Block() => webRequest.fetch.Wait();
    }

    public sealed class UnityWebRequest : IDisposable
    {
        internal Fetch fetch;
        readonly string method;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => fetch != null && fetch.IsDone;
        public bool isNetworkError => isDone && fetch.failure != null;
        public bool isHttpError => isDone && fetch.HttpError;
        public string error => !isDone ? null : fetch.failure ?? (fetch.HttpError ? "HTTP/1.1 " + fetch.status + " " + fetch.reason : null);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");

        /// <summary>
        /// A second call here just starts another fetch, whereas Unity refuses to send the same
        /// UnityWebRequest twice.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            fetch = new Fetch(url, method, null, null);
            if (downloadHandler != null)
                downloadHandler.fetch = fetch;
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        /// <summary>
        /// Nothing is freed or aborted here and any fetch runs on, unlike Unity, where Dispose
        /// aborts the request and releases its native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public sealed class WWW : IDisposable, IPending
    {
        readonly Fetch fetch;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            fetch = new Fetch(url, postData == null ? "GET" : "POST", postData, headers);
        }

        public bool isDone => fetch.IsDone;

        public string error
        {
            get
            {
                fetch.Wait();
                return fetch.failure ?? (fetch.HttpError ? fetch.status + " " + fetch.reason : null);
            }
        }

        public byte[] bytes
        {
            get
            {
                fetch.Wait();
                return fetch.bytes ?? new byte[0];
            }
        }

        public Texture2D texture
        {
            get
            {
                (int w, int h) = Texture2D.ImageSize(bytes);
                // Only the width and height are read from a PNG or JPEG header and no pixels are
                // decoded, unlike Unity; other data gives an 8 by 8 texture.
                return new Texture2D(w, h);
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            (int w, int h) = Texture2D.ImageSize(bytes);
            tex.SetSize(w, h);
        }

        void IPending.Block() => fetch.Wait();

        public void Dispose()
        {
        }
    }
}
