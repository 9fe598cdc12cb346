/*
 * Base for requests to the XSF server endpoint named by a protocol string. Subclasses call a
 * RunAsync overload, which posts the JSON parameter as a form field to XSFUrl/protocol. It
 * authenticates with the stored server cookie or, when none is set, with uid and token form
 * fields. The response text comes back through OnDataReady, which checks the "rc" code and the
 * "answer" node before passing the answer to the subclass's OnXSFDataReady.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    internal abstract class AuthorizedRequest : Request
    {
        private const string CookieHeader = "Cookie";
        private readonly string _protocol;

        /// <summary>
        /// Called only after rc is zero and an answer node exists; implementations turn the answer
        /// into their final result.
        /// </summary>
        protected abstract void OnXSFDataReady(JSONObject xsfData);

        public AuthorizedRequest(string protocol, MonoBehaviour parentManager)
            : base(parentManager)
        {
            _protocol = protocol;
        }

        protected void RunAsync(JSONObject jsonParam)
        {
            RunAsync("event", jsonParam);
        }

        protected void RunAsync(string formField, JSONObject jsonParam)
        {
            // For example, protocol "scores" gives XSFUrl + "/scores".
            var url = string.Format("{0}/{1}", ServerConstants.XSFUrl, _protocol);

            var wwwParams = new WWWForm();
            wwwParams.AddField(formField, jsonParam.ToString());
            var headers = new Dictionary<string, string>();

            // Cookie and uid/token are alternatives: when a cookie is present, the credentials are
            // not added to the form.
            if (!string.IsNullOrEmpty(ServerTools.Instance.ServerCookie))
            {
                headers[CookieHeader] = ServerTools.Instance.ServerCookie;
            }
            else
            {
                wwwParams.AddField("uid", ServerTools.Instance.User.Id);
                wwwParams.AddField("token", ServerTools.Instance.AccessToken);
            }

            Shared.DebugLogger.Log("ServerCookie: " + (string.IsNullOrEmpty(ServerTools.Instance.ServerCookie) ? "not set" : "set"));
            // Placeholder {3} comes before {2}, so the log reads "url: ... event: {json}".
            Shared.DebugLogger.Log(string.Format("{0} url: {1} {3}: {2}", GetType().Name, url, jsonParam, formField));

            RunAsync(url, wwwParams.data, headers);
        }

        protected override void OnDataReady(string result)
        {
            try
            {   
                var jsonObject = new JSONObject(result);

                var rc = jsonObject["rc"];
                // A missing rc or any nonzero value counts as failure; the server's "msg" text is
                // logged when present.
                if (rc == null || rc.n != 0.0f)
                {
                    OnError();

                    if (jsonObject["msg"] != null)
                        LogError(jsonObject["msg"].str);
                    else
                        LogError("rc incorrect");
                    return;
                }


                var answerNode = jsonObject["answer"];
                if (answerNode == null)
                {
                    OnError();
                    LogError("ANSWER incorrent");
                    return;
                }

                OnXSFDataReady(answerNode);
            }
            catch
            {
                // Any exception, including a JSON parse failure or one thrown inside
                // OnXSFDataReady, ends here as a plain OnError with nothing logged.
                OnError();
            }
        }
    }
}
