// Stand-in for the Unity engine (UnityEngine): WWW, a download or a POST; file:// URLs and plain paths read from disk, http(s) goes through System.Net.Http in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<byte[]> request;
        byte[] data = new byte[0];
        string errorText;
        bool done;

        public WWW(string url) : this(url, null, null) { }

        // postData가 있으면 POST (headers의 Content-Type 포함), 없으면 GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                request = Download(url, postData, headers, cancel.Token);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { errorText = e.Message; }
            done = true;
        }

        // 엔진처럼 HTTP 에러 상태에서도 본문은 남기고 error에 상태를 적는다.
        async Task<byte[]> Download(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) message.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using (message)
            using (HttpResponseMessage response = await http.SendAsync(message, token).ConfigureAwait(false))
            {
                byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) statusError = (int)response.StatusCode + " " + response.ReasonPhrase;
                return body;
            }
        }

        string statusError;

        void Poll()
        {
            if (done || request == null || !request.IsCompleted) return;
            if (request.IsCompletedSuccessfully) { data = request.Result; errorText = statusError; }
            else errorText = request.IsCanceled ? "Request aborted" : (request.Exception.GetBaseException().Message);
            done = true;
        }

        public string url { get; }
        public bool isDone { get { Poll(); return done; } }
        /// <summary>
        /// Only 0 until finished and then 1; Unity reports partial progress while a download runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error { get { Poll(); return errorText; } }
        public byte[] bytes { get { Poll(); return data; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }
}
