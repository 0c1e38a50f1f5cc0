// Base of the stand-ins for the game's servers (the PHP game server, the payment "toster" server,
// Facebook's picture host): a small HTTP server on 127.0.0.1 on a free port, started with Start().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServers
{
    public abstract class LocalHttpServer
    {
        public class Request
        {
            public string Method;
            /// <summary>The path without its leading '/'.</summary>
            public string Path;
            public Dictionary<string, string> Query = new Dictionary<string, string>();
            /// <summary>Form fields (url-encoded or multipart), file parts as text too.</summary>
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            /// <summary>Every form part's raw bytes, file parts included.</summary>
            public Dictionary<string, byte[]> Parts = new Dictionary<string, byte[]>();
            public byte[] Body = new byte[0];

            public string Field(string name)
            {
                string value;
                return Fields.TryGetValue(name, out value) ? value : null;
            }

            public int? IntField(string name)
            {
                int value;
                return int.TryParse(Field(name), out value) ? value : (int?)null;
            }
        }

        public class Response
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
        }

        HttpListener m_listener;

        /// <summary>The base URL, ending with '/'; null while stopped.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Starts on a free port of 127.0.0.1 (once) and returns the base URL.</summary>
        public string Start()
        {
            if (BaseUrl != null)
                return BaseUrl;
            for (int attempt = 0; m_listener == null; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    continue;
                }
                m_listener = listener;
                BaseUrl = "http://127.0.0.1:" + port + "/";
            }
            new Thread(Loop) { IsBackground = true, Name = GetType().Name }.Start(m_listener);
            return BaseUrl;
        }

        public void Stop()
        {
            if (m_listener != null)
                m_listener.Close();
            m_listener = null;
            BaseUrl = null;
        }

        void Loop(object state)
        {
            var listener = (HttpListener)state;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath.TrimStart('/') };
                ParsePairs(context.Request.Url.Query.TrimStart('?'), request.Query);
                using (var body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    request.Body = body.ToArray();
                }
                ParseForm(context.Request.ContentType ?? string.Empty, request);
                lock (this)
                    response = Handle(request);
            }
            catch (Exception e)
            {
                response = Text(e.Message, 500);
            }
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Answers one request; runs under a lock on the server, one request at a time.</summary>
        protected abstract Response Handle(Request request);

        protected static Response Text(string text, int status = 200)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(text ?? string.Empty) };
        }

        static void ParsePairs(string text, Dictionary<string, string> into)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                into[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        static void ParseForm(string contentType, Request request)
        {
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                ParsePairs(Encoding.UTF8.GetString(request.Body), request.Fields);
                foreach (var field in request.Fields)
                    request.Parts[field.Key] = Encoding.UTF8.GetBytes(field.Value);
                return;
            }
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || b < 0)
                return;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Split(';')[0].Trim('"', ' '));
            byte[] data = request.Body;
            int pos = IndexOf(data, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < data.Length && data[start] == '-' && data[start + 1] == '-')
                    break;
                int headersEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(data, delimiter, start);
                if (headersEnd < 0 || next < 0)
                    break;
                string headers = Encoding.UTF8.GetString(data, start, headersEnd - start);
                int contentStart = headersEnd + 4, contentEnd = next - 2;
                byte[] content = new byte[Math.Max(0, contentEnd - contentStart)];
                Array.Copy(data, contentStart, content, 0, content.Length);
                int n = headers.IndexOf(" name=\"", StringComparison.OrdinalIgnoreCase) + 1;
                if (n > 0)
                {
                    string name = headers.Substring(n + 6, headers.IndexOf('"', n + 6) - n - 6);
                    request.Parts[name] = content;
                    request.Fields[name] = Encoding.UTF8.GetString(content);
                }
                pos = next;
            }
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        protected static string Md5(string text)
        {
            var sb = new StringBuilder();
            foreach (byte x in System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)))
                sb.Append(x.ToString("x2"));
            return sb.ToString();
        }
    }
}
