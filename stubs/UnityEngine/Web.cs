// Stand-in for UnityEngine.WWW and WWWForm. There is no network: a request is answered by the static
// WWW.Responder that host/ or a test sets (added member), on a later frame (isDone turns true at the
// start of the next frame). With no responder the answer is an unreachable host's.
// Added members, not in Unity: WWW.Responder, www.postData, WWWForm.BinaryFields (what the request
// carried, for the responder).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value)> m_fields = new List<(string, string)>();
        readonly List<(string name, byte[] data, string fileName, string mimeType)> m_files = new List<(string, byte[], string, string)>();
        const string Boundary = "----StandInFormBoundary7d2a";

        public void AddField(string fieldName, string value) => m_fields.Add((fieldName, value ?? ""));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            m_files.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        /// <summary>Added: the binary fields, in order.</summary>
        public IReadOnlyList<(string name, byte[] data, string fileName, string mimeType)> BinaryFields => m_files;

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = m_files.Count > 0 ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded"
        };

        /// <summary>url-encoded fields, or a multipart body when binary data was added.</summary>
        public byte[] data
        {
            get
            {
                if (m_files.Count == 0)
                {
                    var parts = new List<string>();
                    foreach (var f in m_fields) parts.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                var body = new List<byte>();
                void Text(string s) => body.AddRange(Encoding.UTF8.GetBytes(s));
                foreach (var f in m_fields)
                    Text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.value + "\r\n");
                foreach (var f in m_files)
                {
                    Text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                    body.AddRange(f.data);
                    Text("\r\n");
                }
                Text("--" + Boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// Added: answers a request (called on the frame it is delivered). The handler may also fill
        /// www.responseHeaders. Null: every request fails with "Cannot resolve destination host".
        /// </summary>
        public static Func<WWW, (string text, byte[] bytes, string error)> Responder;

        static readonly List<WWW> s_pending = new List<WWW>();

        readonly int m_frame;
        bool m_disposed;
        string m_text = "";
        byte[] m_bytes = new byte[0];
        Texture2D m_texture;

        public string url { get; }
        /// <summary>Added: the request body (null for GET).</summary>
        public byte[] postData { get; }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public string text => isDone ? m_text : "";

        /// <summary>The body read as an image (LoadImage of the bytes).</summary>
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    if (isDone) m_texture.LoadImage(m_bytes);
                }
                return m_texture;
            }
        }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            this.postData = postData;
            m_frame = Engine.s_frameCount;
            s_pending.Add(this);
        }

        public void Dispose()
        {
            m_disposed = true;
            s_pending.Remove(this);
        }

        internal static void DeliverDue()
        {
            foreach (WWW w in s_pending.ToArray())
                if (w.m_frame < Engine.s_frameCount && !w.m_disposed)
                {
                    s_pending.Remove(w);
                    w.Answer();
                }
        }

        void Answer()
        {
            string text = null, err;
            byte[] data = null;
            if (Responder == null)
                err = "Cannot resolve destination host";
            else
            {
                try
                {
                    (text, data, err) = Responder(this);
                }
                catch (Exception e)
                {
                    err = e.Message;
                }
            }
            m_bytes = data ?? (text != null ? Encoding.UTF8.GetBytes(text) : new byte[0]);
            m_text = text ?? Encoding.UTF8.GetString(m_bytes);
            error = err;
            isDone = true;
        }

        internal static void ResetAll()
        {
            s_pending.Clear();
            Responder = null;
        }
    }
}

namespace UnityEngine.Networking
{
    // Present because src/ names the namespace; nothing in it is used.
    internal static class NetworkingNamespace { }
}
