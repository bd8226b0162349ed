// Stand-in for Unity's engine: WWW and WWWForm over HttpClient (GAME_SERVER redirects every request to this machine).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        Texture2D tex;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            string target = url;
            // Unlike Unity, which requests the URL it is given, a set GAME_SERVER swaps scheme,
            // host and port and keeps only the path and query. A URL that does not parse as an
            // absolute URI is requested unchanged.
            try { if (!string.IsNullOrEmpty(server)) target = "http://" + server + ":8080" + new Uri(url).PathAndQuery; }
            catch (UriFormatException) { }
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = form == null ? await client.GetAsync(target)
                        : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
                done = true;
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

        // Width and height come from the header when the body is a PNG, else 0.
        public Texture2D texture
        {
            get
            {
                if (tex != null || !done) return tex ?? new Texture2D();
                byte[] b = body;
                tex = new Texture2D { name = url };
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    tex.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                    tex.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                }
                return tex;
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }
}
