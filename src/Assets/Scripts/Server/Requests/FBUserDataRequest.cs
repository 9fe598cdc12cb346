/*
 * Fetches the signed-in user's profile from the Facebook Graph API through the Prime31 plugin and
 * reports it through events. RunAsync sets the plugin's tokens from ServerTools and
 * ServerConstants, then issues a GET on "v2.0/me" with UserDataCallback as the callback. The
 * callback raises Error when the call reports an error, returns no data or returns something other
 * than a string-keyed dictionary. Otherwise it copies the id, first_name, last_name and email
 * fields into an FBUserDataRequestResult and raises Completed. Unlike the server requests, it does
 * not derive from Request and keeps no busy flag.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    public class FBUserDataRequestResult : EventArgs
    {
        /// <summary>
        /// Defaults to empty strings, so fields absent from the response read as "" rather than
        /// null.
        /// </summary>
        public FBUserDataRequestResult()
        {
            UserId = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Email = string.Empty;
        }

        public FBUserDataRequestResult(string userId, string firstName, string lastName, string email)
        {
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
        }

        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    internal class FBUserDataRequest
    {
        #region Events
        public event EventHandler<FBUserDataRequestResult> Completed;
        public event EventHandler Error;
        #endregion
        #region Virtual Methods

        protected virtual void OnCompleted(FBUserDataRequestResult e)
        {
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnError()
        {
            var handler = Error;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        public FBUserDataRequest()
        {
        }

        #region Public Methods

        public void RunAsync()
        {
            // Both tokens are written to the plugin instance just before graphRequest is called on
            // that same instance.
            Prime31.P31Facebook.instance.accessToken = ServerTools.Instance.AccessToken;
            Prime31.P31Facebook.instance.appAccessToken = ServerConstants.FacebookAppId;
            Prime31.P31Facebook.instance.graphRequest("v2.0/me", Prime31.HTTPVerb.GET, UserDataCallback);

            Shared.DebugLogger.Log("FBUserDataRequest started");
        }
        #endregion
        #region Private Methods

        private void UserDataCallback(string error, object dataObject)
        {
            // This log runs before any checks, so it also fires for failed calls with null data.
            Shared.DebugLogger.Log("FBUserDataRequest completed" + dataObject);
            if (error != null)
            {
                Shared.DebugLogger.Log("FBUserDataRequest Graph Request failed: " + error);
                OnError();
            }
            else if (dataObject == null)
            {
                Shared.DebugLogger.Log("FBUserDataRequest Graph Request failed: data is empty!");
                OnError();
            }
            else
            {
                // A payload that is not a string-keyed dictionary, such as a list, yields null
                // here and ends in Error.
                var dictionary = dataObject as IDictionary<string, object>;

                if (dictionary == null)
                {
                    OnError();
                    return;
                }

                var userDataRequestResult = new FBUserDataRequestResult();

                // Each field is optional: a missing key keeps the empty-string default, and
                // present values are converted with ToString.
                if (dictionary.ContainsKey("id"))
                    userDataRequestResult.UserId = dictionary["id"].ToString();

                if (dictionary.ContainsKey("first_name"))
                    userDataRequestResult.FirstName = dictionary["first_name"].ToString();

                if (dictionary.ContainsKey("last_name"))
                    userDataRequestResult.LastName = dictionary["last_name"].ToString();

                if (dictionary.ContainsKey("email"))
                    userDataRequestResult.Email = dictionary["email"].ToString();

                // Completed is raised even when none of the four keys were present, which leaves
                // every field empty.
                OnCompleted(userDataRequestResult);
            }
        }

        #endregion
    }
}
