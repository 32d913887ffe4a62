// Engine stand-in: WWW and WWWForm doing real HTTP through HttpClient. The request starts when the
// WWW is made; isDone, progress, text, bytes and error are read as it completes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        // A new dictionary each time, as in the engine.
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        float m_Progress;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    long? length = response.Content.Headers.ContentLength;
                    using (System.IO.Stream stream = await response.Content.ReadAsStreamAsync())
                    using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
                    {
                        byte[] chunk = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            if (length.HasValue && length.Value > 0) m_Progress = Math.Min(0.99f, (float)buffer.Length / length.Value);
                        }
                        m_Bytes = buffer.ToArray();
                    }
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            m_Progress = 1f;
            m_Done = true;
        }

        public override bool keepWaiting { get { return !m_Done; } }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        public void Dispose() { }
    }
}
