// Stands in for Unity's WWW: file:// reads the file; http(s) to this machine (127.0.0.0/8, localhost, [::1]) makes a
// real request in the background; any other host answers with an error at once and nothing leaves the machine.
// A coroutine that yields it waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<(byte[] bytes, string error)> request;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            Uri uri;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                try { data = File.ReadAllBytes(path); }
                catch (Exception e) { failure = "Couldn't open file " + path + ": " + e.Message; }
            }
            else if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                failure = "Unsupported URL: " + url;
            else if (!uri.IsLoopback)
                failure = "Could not resolve host: " + uri.Host;    // no network here but this machine
            else
                request = Fetch(uri);
        }

        static async Task<(byte[], string)> Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return response.IsSuccessStatusCode
                        ? (body, null)
                        : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return (null, e.GetBaseException().Message);
            }
        }

        public bool isDone { get { return request == null || request.IsCompleted; } }

        public string error
        {
            get { return request == null ? failure : request.IsCompleted ? request.Result.error : null; }
        }

        public byte[] bytes
        {
            get { return request == null ? data ?? new byte[0] : request.IsCompleted ? request.Result.bytes ?? new byte[0] : new byte[0]; }
        }

        // A new texture from the downloaded image each time it is read.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose() { }

        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}
