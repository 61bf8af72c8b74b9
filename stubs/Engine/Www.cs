// Stand-in for UnityEngine (core): WWW, a GET request run asynchronously with HttpClient (which
// honours http_proxy through HttpClient.DefaultProxy); a coroutine can yield it until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;
        private byte[] data = new byte[0];
        private string errorText;

        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            finally
            {
                done = true;
            }
        }

        public bool isDone => done;

        public override bool keepWaiting => !done;

        public byte[] bytes => done ? data : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>Null on success.</summary>
        public string error => done ? errorText : null;

        /// <summary>Unity frees the request's native memory here; this one holds none.</summary>
        public void Dispose()
        {
        }

        /// <summary>A new texture from the bytes; Unity's 8x8 error texture if they are no image.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                return tex.LoadImage(bytes) ? tex : new Texture2D(8, 8);
            }
        }
    }
}
