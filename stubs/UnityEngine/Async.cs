// Stand-in for UnityEngine.AsyncOperation, ResourceRequest, AssetBundle(Request), Caching, WWW and
// UnityEngine.Networking.UnityWebRequest/DownloadHandler: downloads run through HttpClient (file:// is
// read from disk) in the background and are finished on the frame loop (EngineLoop.Step), so isDone
// flips between frames. Asset bundles are plain stand-ins holding no assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;
        internal int requested;

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1 : prog; } }

        internal virtual bool Poll() { return requested < EngineLoop.frameCount; }

        internal void Queue()
        {
            requested = EngineLoop.frameCount;
            EngineLoop.Operations.Add(this);
        }

        internal void Finish() { done = true; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset { get { return loaded; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] assets = new Object[0];

        public Object asset { get { return assets.FirstOrDefault(); } }

        public Object[] allAssets { get { return assets; } }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        /// <summary>
        /// Always empty here, since these bundles hold no content; Unity lists the scenes packed
        /// into a scene bundle.
        /// </summary>
        public string[] GetAllScenePaths() { return new string[0]; }

        /// <summary>
        /// The name and type are ignored: the request finishes on a later frame with no assets, so
        /// asset is null, where Unity loads the named asset from the bundle.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return Request(); }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { return Request(); }

        private static AssetBundleRequest Request()
        {
            var r = new AssetBundleRequest();
            r.Queue();
            return r;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        public static bool ClearCache() { return true; }

        /// <summary>
        /// Always false and nothing is stored here; ClearCache likewise reports success without
        /// clearing anything, unlike Unity's on-disk bundle cache.
        /// </summary>
        public static bool IsVersionCached(string url, int version) { return false; }
    }

    internal sealed class Download
    {
        private static readonly HttpClient client = new HttpClient();

        internal Task task;
        internal long status;
        internal string error;
        internal byte[] data = new byte[0];

        internal Download(string url, string method, byte[] body, string contentType, Dictionary<string, string> requestHeaders)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile)
                    {
                        data = await File.ReadAllBytesAsync(uri.LocalPath);
                        status = 200;
                        return;
                    }
                    var msg = new HttpRequestMessage(new HttpMethod(method), uri);
                    if (body != null)
                    {
                        msg.Content = new ByteArrayContent(body);
                        if (contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in requestHeaders)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        {
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (var response = await client.SendAsync(msg))
                    {
                        status = (long)response.StatusCode;
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (status >= 400) error = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    status = 0;
                    error = e is AggregateException a ? a.InnerException.Message : e.Message;
                }
            });
        }
    }

    public class WWW : IDisposable
    {
        private readonly Download download;
        private readonly AsyncOperation op = new WWWOperation();

        private sealed class WWWOperation : AsyncOperation
        {
            internal Download download;
            internal override bool Poll() { return download.task.IsCompleted; }
        }

        public WWW(string url)
        {
            this.url = url;
            download = new Download(url, "GET", null, null, new Dictionary<string, string>());
            ((WWWOperation)op).download = download;
            op.Queue();
        }

        /// <summary>
        /// The version is ignored and every call downloads afresh; Unity serves a bundle already
        /// cached for that version from disk.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }

        public bool isDone { get { return op.isDone; } }

        public float progress { get { return op.progress; } }

        public string error { get { return isDone ? download.error : null; } }

        public byte[] bytes { get { return isDone ? download.data : new byte[0]; } }

        public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(download.data ?? new byte[0]) : string.Empty; } }

        /// <summary>
        /// Builds a new empty bundle named after the URL on each read once the download succeeded,
        /// without looking at the bytes; Unity loads the bundle from the downloaded data.
        /// </summary>
        public AssetBundle assetBundle { get { return isDone && download.error == null ? new AssetBundle { name = Path.GetFileName(url) } : null; } }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received = new byte[0];

        public string text { get { return System.Text.Encoding.UTF8.GetString(received); } }

        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;

        public byte[] data { get { return payload; } }

        public string contentType { get; set; }

        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;

        internal override bool Poll()
        {
            if (!request.download.task.IsCompleted) return false;
            request.Complete();
            return true;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        internal Download download;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var body = string.Join("&", formFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")));
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body)));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isDone { get; private set; }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public AsyncOperation Send()
        {
            string contentType = uploadHandler?.contentType;
            if (headers.TryGetValue("Content-Type", out var ct)) contentType = ct;
            download = new Download(url, method, uploadHandler?.data, contentType, headers.Where(h => h.Key != "Content-Type").ToDictionary(h => h.Key, h => h.Value));
            var op = new UnityWebRequestAsyncOperation { request = this };
            op.Queue();
            return op;
        }

        internal void Complete()
        {
            responseCode = download.status;
            error = download.error;
            if (downloadHandler != null)
            {
                downloadHandler.received = download.data;
            }
            isDone = true;
        }

        /// <summary>
        /// Empty here, so the two dispose flags have no effect; Unity's Dispose frees the native
        /// request and, as those flags say, its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
