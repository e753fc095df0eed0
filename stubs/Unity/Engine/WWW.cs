// Stand-in for Unity's legacy WWW and WWWForm: real HTTP through HttpClient (POST with post data or a form,
// GET otherwise), run on a Task; a coroutine that yields the WWW resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields for a POST: URL-encoded, or multipart when binary data is added.</summary>
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string name, byte[] contents, string fileName, string mimeType)> m_Files = new List<(string, byte[], string, string)>();
        private readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>The Content-Type header the body needs.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\"";
                return h;
            }
        }

        /// <summary>The encoded body.</summary>
        public byte[] data
        {
            get
            {
                if (m_Files.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var f in m_Fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                List<byte> body = new List<byte>();
                void Text(string s) => body.AddRange(Encoding.UTF8.GetBytes(s));
                foreach (var f in m_Fields)
                {
                    Text("--" + m_Boundary + "\r\n");
                    Text("Content-Type: text/plain; charset=\"utf-8\"\r\n");
                    Text("Content-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
                    Text(f.Value + "\r\n");
                }
                foreach (var file in m_Files)
                {
                    Text("--" + m_Boundary + "\r\n");
                    Text("Content-Type: " + file.mimeType + "\r\n");
                    Text("Content-disposition: form-data; name=\"" + file.name + "\"; filename=\"" + file.fileName + "\"\r\n\r\n");
                    body.AddRange(file.contents);
                    Text("\r\n");
                }
                Text("--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }

    /// <summary>An HTTP request started on construction; isDone once the answer (or the failure) is in.</summary>
    public class WWW
    {
        /// <summary>
        /// Requests here give up after 30 seconds; Unity's WWW has no timeout setting.
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal readonly Task m_Task;
        private volatile bool m_IsDone;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private Texture2D m_Texture;

        /// <summary>GET.</summary>
        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        /// <summary>POST of the form's body with its Content-Type.</summary>
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>POST of the bytes as a URL-encoded form (GET when postData is null).</summary>
        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
                m_IsDone = true;
                m_Task = Task.CompletedTask;
                return;
            }
            if (postData != null)
            {
                ByteArrayContent content = new ByteArrayContent(postData);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null && headers.TryGetValue("Content-Type", out string ct)) contentType = ct;
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                request.Content = content;
            }
            lock (Engine.s_PendingRequests)
            {
                m_Task = Task.Run(() => Send(request));
                Engine.s_PendingRequests.Add(this);
            }
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_Bytes = body;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                m_IsDone = true;
            }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>Null on success; the HTTP status or failure text otherwise.</summary>
        public string error
        {
            get { return m_IsDone ? m_Error : null; }
        }

        /// <summary>The body as UTF-8 text ("" until done).</summary>
        public string text
        {
            get
            {
                // Before the request is done this stub returns an empty string, unlike Unity,
                // which throws because the download is not ready.
                if (!m_IsDone) return string.Empty;
                byte[] b = m_Bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        /// <summary>A texture holding the downloaded bytes (null until done or on failure).</summary>
        public Texture2D texture
        {
            get
            {
                if (!m_IsDone || m_Error != null) return null;
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        public static string EscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlDecode(s);
        }
    }
}
