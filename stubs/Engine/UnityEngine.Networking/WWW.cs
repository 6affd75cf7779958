// Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP request that starts when it is made.
// A GET without post data, a POST with it; the reply's status line is in responseHeaders["STATUS"].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task task;
        private byte[] body;
        private string failure;
        private Dictionary<string, string> headers;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = null;
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
            }
            task = Send(request);
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    h["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var pair in response.Headers.Concat(response.Content.Headers)) h[pair.Key] = string.Join(", ", pair.Value);
                    headers = h;
                    if ((int)response.StatusCode >= 400) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                body = new byte[0];
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>The in-process server answers at once; waiting here keeps each run repeatable.</summary>
        private void Wait() { task.Wait(TimeSpan.FromSeconds(35)); }

        public string url { get; private set; }
        public bool isDone { get { Wait(); return task.IsCompleted; } }
        /// <summary>
        /// Only 0 or 1 here; Unity's reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { Wait(); return failure; } }
        public byte[] bytes { get { Wait(); return body ?? new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        /// <summary>
        /// Always UTF-8; Unity's WWW takes the charset from the Content-Type header when it has
        /// one.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders
        {
            get { Wait(); return headers ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
        }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, where Unity's EscapeURL writes +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        /// <summary>
        /// Does nothing, so the request runs on; Unity's Dispose aborts one still in progress.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }
}
