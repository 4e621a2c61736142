// Stand-in for the Unity engine: WWW. file:// URLs and plain paths are read from disk at once; http(s)
// URLs are fetched with HttpClient on a background task. A coroutine that yields it waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Fetch();
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = "Couldn't open file " + path + ": " + e.Message;
            }
            m_Done = true;
        }

        async void Fetch()
        {
            byte[] bytes = new byte[0];
            string error = null;
            try
            {
                using (HttpResponseMessage response = await s_Http.GetAsync(url, m_Cancel.Token).ConfigureAwait(false))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            lock (m_Cancel)
            {
                m_Bytes = bytes;
                m_Error = error;
            }
            m_Done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Jumps straight from 0 to 1 when done in this stub, where Unity reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !m_Done; } }

        public string error
        {
            get { lock (m_Cancel) return m_Error; }
        }

        public byte[] bytes
        {
            get { lock (m_Cancel) return m_Bytes; }
        }

        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                // The texture is a new empty one named after the URL's file name and never reads
                // the downloaded bytes, unlike Unity, which decodes them into the image.
                Texture2D t = new Texture2D();
                t.name = Path.GetFileNameWithoutExtension(url);
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get { return m_Done && m_Error == null ? AssetBundle.FromBytes(bytes) : null; }
        }

        public void Dispose()
        {
            if (!m_Done) m_Cancel.Cancel();
        }
    }
}
