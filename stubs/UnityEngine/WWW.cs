// Stand-ins for Unity's WWW and WWWForm. WWW sends a real HTTP request through HttpClient (a GET,
// or a POST of the given body) and a coroutine that yields it waits until the reply is in: WWW is
// an IEnumerator whose MoveNext answers true while the request runs. WWWForm builds the
// url-encoded body that a form posts. A file:// address reads the file. Only this machine is
// reached: an address elsewhere fails
// as on a device without network, and no request leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : IEnumerator, IDisposable
    {
        private const string ContentTypeHeader = "Content-Type";

        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>
        /// Posts postData with the given headers, or gets the url when postData is null.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            Task.Run(() => Send(postData, headers));
        }

        public string url { get; private set; }

        public bool isDone { get { return _isDone; } }

        public float progress { get { return _isDone ? 1f : 0f; } }

        /// <summary>
        /// Null when the request went through; otherwise why not ("404 Not Found", "Connection
        /// refused", ...).
        /// </summary>
        public string error { get; private set; }

        public byte[] bytes { get { return _bytes; } }

        /// <summary>
        /// The reply as UTF-8 text.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        /// <summary>
        /// The same as text (the older name).
        /// </summary>
        public string data { get { return text; } }

        /// <summary>
        /// Reply headers with upper-case names, as Unity gives them ("SET-COOKIE"), and "STATUS".
        /// </summary>
        public Dictionary<string, string> responseHeaders { get; private set; }

        public void Dispose()
        {
        }

        #region IEnumerator

        public object Current { get { return null; } }

        public bool MoveNext() { return !_isDone; }

        public void Reset()
        {
        }

        #endregion

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (new Uri(url).IsFile)
                {
                    _bytes = System.IO.File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                if (!new Uri(url).IsLoopback)
                {
                    error = "Name or service not known";
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (string.Equals(header.Key, ContentTypeHeader, StringComparison.OrdinalIgnoreCase))
                        {
                            if (request.Content != null)
                            {
                                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                            }
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }

                using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var replyHeaders = new Dictionary<string, string>();
                    replyHeaders["STATUS"] = string.Format(CultureInfo.InvariantCulture, "HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.ReasonPhrase);
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                    {
                        replyHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    responseHeaders = replyHeaders;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = string.Format(CultureInfo.InvariantCulture, "{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public WWWForm()
        {
            headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        }

        /// <summary>
        /// The headers to post the form with; a header added here goes with the post.
        /// </summary>
        public Dictionary<string, string> headers { get; private set; }

        /// <summary>
        /// The url-encoded body: name=value pairs joined by '&amp;', in the order they were added.
        /// </summary>
        public byte[] data
        {
            get
            {
                var body = string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                return Encoding.UTF8.GetBytes(body);
            }
        }

        /// <summary>
        /// A null value is posted as empty.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }
}
