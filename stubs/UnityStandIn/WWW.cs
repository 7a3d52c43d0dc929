// Stand-in for UnityEngine.WWW: a real HTTP GET (or file read for file:// URLs) that a coroutine
// can wait on. Unity cannot be had here.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task m_Task;
        byte[] m_Bytes;

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get { m_Task.Wait(); return m_Bytes ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        // A frame lasts its step in real time while a request is out, as it would on a device.
        public override bool keepWaiting { get { return !m_Task.Wait(20); } }

        public WWW(string url)
        {
            this.url = url;
            m_Task = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    m_Bytes = await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath);
                    return;
                }
                using (HttpResponseMessage r = await s_Client.GetAsync(url).ConfigureAwait(false))
                {
                    m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // Unity's newer web request class; the scripts only import its namespace.
    public class UnityWebRequest { }
}
