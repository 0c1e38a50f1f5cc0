// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm: real HTTP requests through a shared
// HttpClient, sent from the constructor on the thread pool. Their results are published on the
// frame loop (at the start of a frame), so isDone and the other results change only between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<WWW> inFlight = new List<WWW>();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<Result> task;
        Result result;
        Texture2D textureValue;

        class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            task = Send(request, cancel.Token);
            lock (inFlight) inFlight.Add(this);
        }

        static async Task<Result> Send(HttpRequestMessage request, CancellationToken token)
        {
            var r = new Result();
            try
            {
                using (request)
                using (var response = await client.SendAsync(request, token).ConfigureAwait(false))
                {
                    r.bytes = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    r.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { r.error = "Request aborted"; }
            catch (Exception e) { r.error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            return r;
        }

        /// <summary>
        /// At the start of a frame: waits up to one frame step of real time for requests in flight
        /// (so the simulated clock does not outrun the network), then publishes the finished ones.
        /// </summary>
        internal static void PublishCompleted(float frameStep)
        {
            WWW[] pending;
            lock (inFlight) pending = inFlight.ToArray();
            if (pending.Length == 0) return;
            try { Task.WaitAll(pending.Select(w => (Task)w.task).ToArray(), TimeSpan.FromSeconds(frameStep)); }
            catch (AggregateException) { }
            foreach (var w in pending)
                if (w.task.IsCompleted)
                {
                    w.result = w.task.Result;
                    lock (inFlight) inFlight.Remove(w);
                }
        }

        public string url { get; private set; }
        public bool isDone { get { return result != null; } }
        public override bool keepWaiting { get { return result == null; } }
        /// <summary>
        /// progress is 0 until the publish and then 1, uploadProgress is 0.5 until then, and
        /// bytesDownloaded stays 0 until then. Unity reports partial progress while the transfer
        /// runs.
        /// </summary>
        public float progress { get { return result != null ? 1f : 0f; } }
        public float uploadProgress { get { return result != null ? 1f : 0.5f; } }
        public int bytesDownloaded { get { return result != null ? result.bytes.Length : 0; } }
        /// <summary>Null on success; "404 Not Found" and the like on an HTTP error, or the exception's message.</summary>
        public string error { get { return result?.error; } }
        public byte[] bytes { get { return result != null ? result.bytes : new byte[0]; } }
        public string text { get { return result != null ? Encoding.UTF8.GetString(result.bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return result != null ? result.headers : new Dictionary<string, string>(); } }
        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(2, 2);
                    if (result != null) textureValue.LoadImage(result.bytes);
                }
                return textureValue;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (result != null) tex.LoadImage(result.bytes); }

        public void Dispose()
        {
            if (result == null)
            {
                cancel.Cancel();
                lock (inFlight) inFlight.Remove(this);
            }
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
        /// <summary>
        /// The encoding argument is ignored here and the text is always decoded as UTF-8, unlike
        /// Unity, which decodes with the encoding given.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
    }

    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> types = new List<string>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            names.Add(name); values.Add(value); fileNames.Add(fileName); types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        /// <summary>url-encoded fields, or multipart/form-data once binary data was added.</summary>
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!multipart)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        var part = (i > 0 ? "&" : "") + WWW.EscapeURL(names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(values[i]));
                        var b = Encoding.UTF8.GetBytes(part);
                        ms.Write(b, 0, b.Length);
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < names.Count; i++)
                {
                    var head = new StringBuilder();
                    head.Append("--").Append(boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(names[i]).Append('"');
                    if (fileNames[i] != null) head.Append("; filename=\"").Append(fileNames[i]).Append('"');
                    head.Append("\r\nContent-Type: ").Append(types[i]).Append("\r\n\r\n");
                    var hb = Encoding.UTF8.GetBytes(head.ToString());
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(values[i], 0, values[i].Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                var end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }
}
