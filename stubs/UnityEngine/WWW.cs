// Stand-in for the Unity engine (UnityEngine): WWW, a download; file:// URLs and plain paths read from disk, http(s) goes through System.Net.Http in the background.
using System;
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

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                request = Download(url, cancel.Token);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { errorText = e.Message; }
            done = true;
        }

        static async Task<byte[]> Download(string url, CancellationToken token)
        {
            using (HttpResponseMessage response = await http.GetAsync(url, token).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                return await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
            }
        }

        void Poll()
        {
            if (done || request == null || !request.IsCompleted) return;
            if (request.IsCompletedSuccessfully) data = request.Result;
            else errorText = request.IsCanceled ? "Request aborted" : (request.Exception.GetBaseException().Message);
            done = true;
        }

        public string url { get; }
        public bool isDone { get { Poll(); return done; } }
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
