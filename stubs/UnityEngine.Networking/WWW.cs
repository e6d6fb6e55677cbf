// Stand-in for the Unity engine (UnityEngine.WWW): a GET download over HttpClient that a coroutine can yield on.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts a GET on creation. Yielding it waits, frame by frame, until the download ends;
    /// then bytes holds the body or error the reason.
    /// </summary>
    public class WWW : IDisposable, IEnumerator
    {
        private static readonly HttpClient http = new HttpClient();

        private readonly Task task;

        public WWW(string url)
        {
            this.url = url;
            task = Download(url);
        }

        public string url { get; private set; }

        public byte[] bytes { get; private set; }

        public string error { get; private set; }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        private async Task Download(string address)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(address).ConfigureAwait(false))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception exception)
            {
                bytes = new byte[0];
                error = exception.Message;
            }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !isDone;
        }

        void IEnumerator.Reset()
        {
        }
    }
}
