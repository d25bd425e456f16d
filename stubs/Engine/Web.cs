// Stand-in for the Unity engine (legacy WWW/WWWForm HTTP and UnityEngine.Networking), written from the game's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        // application/x-www-form-urlencoded body.
        internal byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    // The request runs at once and synchronously; as with a real download, isDone turns true on the
    // next frame, so a polling loop or a retry waits a frame.
    public class WWW
    {
        readonly int frame = Host.frames;

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(15)
        };

        public bool isDone => Host.frames > frame;
        public string text { get; } = "";
        public string error { get; }

        public WWW(string url, WWWForm form)
        {
            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new ByteArrayContent((form ?? new WWWForm()).data);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                using HttpResponseMessage response = client.Send(request);
                using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    // Only named by a using directive of the game's.
    public class UnityWebRequest
    {
    }
}
