using System;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    /// <summary>
    /// The signed-in user as the server knows them, and the session cookie to send from now on.
    /// </summary>
    internal class LoginRequestResult : EventArgs
    {
        public LoginRequestResult(UserData user, string cookie)
        {
            User = user;
            Cookie = cookie;
        }

        public UserData User { get; private set; }

        /// <summary>
        /// The "name=value" part of the Set-Cookie header.
        /// </summary>
        public string Cookie { get; private set; }
    }

    /// <summary>
    /// Signs in on the "login" endpoint with the social network's access token, which
    /// AuthorizedRequest posts while no session cookie is set. The reply carries the user and sets
    /// the session cookie.
    /// </summary>
    internal class LoginRequest : AuthorizedRequest
    {
        private const string SetCookieHeader = "SET-COOKIE";
        private const string JsonUser = "user";

        public LoginRequest(MonoBehaviour parentManager)
            : base("login", parentManager)
        {
        }

        public event EventHandler<LoginRequestResult> Completed;

        protected virtual void OnCompleted(LoginRequestResult e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            RunAsync(new JSONObject(JSONObject.Type.OBJECT));
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            string cookie;
            if (xsfData[JsonUser] == null || !ResponseHeaders.TryGetValue(SetCookieHeader, out cookie))
            {
                OnError();
                LogError("No user or session");
                return;
            }

            var user = new UserData();
            user.InitFromJSON(xsfData[JsonUser]);

            // "sid=abc; Path=/" gives "sid=abc".
            var end = cookie.IndexOf(';');
            OnCompleted(new LoginRequestResult(user, end < 0 ? cookie : cookie.Substring(0, end)));
        }
    }
}
