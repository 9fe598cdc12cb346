using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    /// <summary>
    /// Base of the game's web requests: one download runs as a coroutine of the parent manager, the
    /// reply text goes to OnDataReady, and a server that cannot be reached raises Error. The parent
    /// must outlive the request, or the reply is never handled.
    /// </summary>
    internal abstract class Request
    {
        #region Fields

        /// <summary>
        /// The requests that wait for their reply.
        /// </summary>
        public static readonly List<Request> _activeRequests = new List<Request>();

        private readonly MonoBehaviour _parentManager;

        #endregion

        protected Request(MonoBehaviour parentManager)
        {
            _parentManager = parentManager;
        }

        #region Events

        public event EventHandler Error;

        #endregion

        #region Properties

        /// <summary>
        /// Set while the request runs; a subclass clears it when it completes.
        /// </summary>
        public bool IsBusy { get; protected set; }

        /// <summary>
        /// The headers of the last reply, names in upper case ("SET-COOKIE").
        /// </summary>
        protected Dictionary<string, string> ResponseHeaders { get; private set; }

        #endregion

        #region Public functions

        public abstract void RunAsync();

        #endregion

        #region Protected functions

        protected abstract void OnDataReady(string result);

        /// <summary>
        /// Gets the url.
        /// </summary>
        protected void RunAsync(string url)
        {
            RunAsync(url, null, null);
        }

        /// <summary>
        /// Posts data to the url with the given headers.
        /// </summary>
        protected void RunAsync(string url, byte[] data, Dictionary<string, string> headers)
        {
            IsBusy = true;
            _activeRequests.Add(this);
            _parentManager.StartCoroutine(Download(new WWW(url, data, headers)));
        }

        /// <summary>
        /// Clears IsBusy before raising Error, so a handler can run the request again.
        /// </summary>
        protected virtual void OnError()
        {
            IsBusy = false;
            var handler = Error;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected void LogError(string message)
        {
            DebugLogger.LogError(string.Format("{0} error: {1}", GetType().Name, message));
        }

        #endregion

        #region Private functions

        private IEnumerator Download(WWW www)
        {
            yield return www;

            _activeRequests.Remove(this);
            if (!string.IsNullOrEmpty(www.error))
            {
                OnError();
                LogError(www.error);
                yield break;
            }

            ResponseHeaders = www.responseHeaders;
            DebugLogger.Log(string.Format("{0} answer: {1}", GetType().Name, www.text));
            OnDataReady(www.text);
        }

        #endregion
    }
}
