// Stand-in for UnityEngine (WWW and Ping: no network; a request completes with "no network" unless a test's handler answers it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWResponse
    {
        public byte[] bytes = new byte[0];
        public string error;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public static WWWResponse Text(string text) { return new WWWResponse { bytes = Encoding.UTF8.GetBytes(text ?? "") }; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        // Set by a test: answers a request (url, posted body or null), or null to leave it to "no network".
        public static Func<string, byte[], WWWResponse> Handler;

        byte[] data = new byte[0];
        bool done;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            EngineLoop.Delay(0f, () => Complete(postData));
        }

        void Complete(byte[] postData)
        {
            WWWResponse r = null;
            try { r = Handler?.Invoke(url, postData); }
            catch (Exception e) { error = e.Message; }
            if (r != null)
            {
                data = r.bytes ?? new byte[0];
                error = r.error;
                responseHeaders = r.headers ?? new Dictionary<string, string>();
            }
            else if (error == null) error = "no network";
            done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2) { name = Path.GetFileName(url ?? "") };
                t.LoadImage(data);
                return t;
            }
        }
        public override bool keepWaiting { get { return !done; } }
        public void Dispose() { }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        // Unity's URL escaping: space becomes '+', other reserved or non-printable bytes %xx in lower-case hex.
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if (b == 32) sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }

    // A ping completes on the next frame when the host says the network is reachable, and never otherwise.
    public sealed class Ping
    {
        bool done;
        public Ping(string address)
        {
            ip = address;
            if (Application.NetworkReachable) EngineLoop.Delay(0f, () => done = true);
        }
        public string ip { get; private set; }
        public bool isDone { get { return done; } }
    }
}
