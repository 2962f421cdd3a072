// Stand-in for the Unity engine: WWW, a real HTTP GET through .NET's HttpClient. Uses the proxy named by
// the http_proxy (or HTTP_PROXY) environment variable, read at each request; no proxy otherwise.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly Task task;
        volatile bool timedOut;
        string body, err;
        byte[] data;
        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(Fetch);
        }

        void Fetch()
        {
            try
            {
                var proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
                var handler = new HttpClientHandler();
                if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
                else handler.UseProxy = false;
                using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
                using var resp = client.GetAsync(url).GetAwaiter().GetResult();
                data = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                body = Encoding.UTF8.GetString(data);
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.InnerException?.Message ?? e.Message;
            }
        }

        /// <summary>Blocks until the request finished (at most `seconds`); used by the coroutine runner.</summary>
        internal void Wait(float seconds)
        {
            if (!task.Wait(TimeSpan.FromSeconds(seconds))) timedOut = true;
        }

        public string error => task.IsCompleted ? err : timedOut ? "Request timed out" : null;
        public string text => task.IsCompleted ? body ?? "" : "";
        public void Dispose() { }
    }
}
