// Stand-in for the game's server, the HTTP side: answers every request on 127.0.0.1 at the given
// port with {"rc":0,"answer":{...}} made by GameStore from what was posted before ("response"
// in place of "answer" for the cross promotion), or with a non-zero rc and a "msg" when the
// request is refused. A post's fields are url-encoded: the JSON
// of the request in "event", and "uid" and "token" while the client has no session; the session
// is the cookie "sid=<uid>" that the login sets. The path names the protocol ("/xsf/scores" is
// "scores"); other paths (cross promotion, validation) are protocols of their own. The asset
// bundles' host is here too: "/assetbundles/<path>" answers the file at that path under the
// AssetBundles folder beside the program, or 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public class GameServerListener
    {
        private const string XsfPrefix = "xsf/";
        private const string CrossPromoPrefix = "crosspromo";
        private const string AssetBundlesPrefix = "assetbundles/";
        private const string SessionCookie = "sid";

        private readonly HttpListener _listener = new HttpListener();
        private readonly GameStore _store = new GameStore();

        public GameServerListener(int port)
        {
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // One request at a time, so the store needs no locks.
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var form = ParseForm(body);
            foreach (var pair in ParseForm(context.Request.Url.Query.TrimStart('?')))
            {
                form[pair.Key] = pair.Value;
            }

            string protocol = context.Request.Url.AbsolutePath.Trim('/');
            if (protocol.StartsWith(AssetBundlesPrefix))
            {
                ServeAssetBundle(context.Response, protocol.Substring(AssetBundlesPrefix.Length));
                return;
            }
            if (protocol.StartsWith(XsfPrefix))
            {
                protocol = protocol.Substring(XsfPrefix.Length);
            }
            string uid = SessionUid(context.Request.Headers["Cookie"]) ?? Field(form, "uid");
            var request = ParseEvent(form);

            JsonObject reply;
            string cookie = null;
            try
            {
                var answer = _store.Answer(protocol, uid, Field(form, "token"), request, out cookie);
                reply = new JsonObject { ["rc"] = 0, [protocol.StartsWith(CrossPromoPrefix) ? "response" : "answer"] = answer };
            }
            catch (RefusedException e)
            {
                reply = new JsonObject { ["rc"] = e.Rc, ["msg"] = e.Message };
            }

            string text = reply.ToJsonString();
            Console.WriteLine("{0} uid={1} event={2} -> {3}", protocol, uid, request.ToJsonString(), text);

            var response = context.Response;
            if (cookie != null)
            {
                response.Headers.Add("Set-Cookie", string.Format("{0}={1}; Path=/", SessionCookie, cookie));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static void ServeAssetBundle(HttpListenerResponse response, string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "AssetBundles", path);
            bool found = File.Exists(file);
            Console.WriteLine("asset bundle {0} -> {1}", path, found ? "sent" : "404");
            byte[] bytes = found ? File.ReadAllBytes(file) : new byte[0];
            response.StatusCode = found ? 200 : 404;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                form[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : string.Empty;
        }

        /// <summary>
        /// The request's JSON object from the "event" field; {} when there is none or it is no
        /// JSON object.
        /// </summary>
        private static JsonObject ParseEvent(Dictionary<string, string> form)
        {
            try
            {
                return JsonNode.Parse(Field(form, "event")) as JsonObject ?? new JsonObject();
            }
            catch (Exception)
            {
                return new JsonObject();
            }
        }

        /// <summary>
        /// The uid of a "Cookie: sid=..." header, or null.
        /// </summary>
        private static string SessionUid(string cookieHeader)
        {
            if (string.IsNullOrEmpty(cookieHeader))
            {
                return null;
            }
            foreach (string cookie in cookieHeader.Split(';'))
            {
                string[] parts = cookie.Trim().Split('=', 2);
                if (parts.Length == 2 && parts[0] == SessionCookie)
                {
                    return parts[1];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A request the server refuses: answered with this rc and message.
    /// </summary>
    public class RefusedException : Exception
    {
        public RefusedException(int rc, string message) : base(message)
        {
            Rc = rc;
        }

        public int Rc { get; private set; }
    }
}
