// Stand-in for Unity's UnityEngine.WWW and WWWForm: http(s) through one shared HttpClient on a background task, file:// read from disk (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        // application/x-www-form-urlencoded body
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        internal static int s_InFlight; // requests under way (the player's tick gives them real time)

        volatile bool done;
        byte[] result;
        string err;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form.data) { }

        WWW(string url, byte[] postData)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                System.Threading.Interlocked.Increment(ref s_InFlight);
                Task.Run(() => Send(url, postData));
            }
            else
                ReadFile(url);
        }

        public bool isDone => done;
        public string error => done ? err : null;
        public byte[] bytes => done && result != null ? result : new byte[0];

        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // a new texture each time, sized from the PNG header (8x8 for anything else), as Unity gives
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImageSize(bytes); }

        public override bool keepWaiting => !isDone;

        /// <summary>
        /// Unity's Dispose aborts a request that is still in progress and frees its resources, but
        /// this stub does nothing, so a started HTTP task keeps running and still counts in
        /// s_InFlight until it ends.
        /// </summary>
        public void Dispose() { }

        async Task Send(string address, byte[] postData)
        {
            try
            {
                HttpResponseMessage resp;
                if (postData == null)
                    resp = await client.GetAsync(address).ConfigureAwait(false);
                else
                {
                    var content = new ByteArrayContent(postData);
                    content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    resp = await client.PostAsync(address, content).ConfigureAwait(false);
                }
                using (resp)
                {
                    result = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)resp.StatusCode >= 400) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = (e.InnerException ?? e).Message;
            }
            finally
            {
                done = true;
                System.Threading.Interlocked.Decrement(ref s_InFlight);
            }
        }

        void ReadFile(string address)
        {
            string path = address;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(path.Substring(7));
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1); // file:///C:/...
                else if (path.StartsWith("//")) path = "/" + path.TrimStart('/');
            }
            try { result = File.ReadAllBytes(path); }
            catch (Exception) { err = "Couldn't open file " + path; }
            done = true;
        }
    }
}
