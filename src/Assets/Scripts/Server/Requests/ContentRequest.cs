/*
 * Fetches raw text from a URL and returns it together with that URL. The request keeps a single
 * ContentRequestResult, created in the constructor. It fills the Content field when the base
 * Request delivers data, then passes the result to Completed subscribers after clearing IsBusy.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Server.Requests
{
    internal class ContentRequestResult : EventArgs
    {
        public string Url;
        public string Content;

        public ContentRequestResult(string url, string content)
        {
            Url = url;
            Content = content;
        }
        public ContentRequestResult(string url)
        {
            Url = url;
        }
    }
    internal class ContentRequest : Request
    {
        
        private ContentRequestResult _contentRequestResult;
        public ContentRequest(string url, MonoBehaviour parentManager) : base(parentManager)
        {
            // Outside the test server, every "http:" in the URL is rewritten to "https:".
            if (!ServerConstants.IsTestServer)
                url = url.Replace("http:", "https:");
            
            _contentRequestResult = new ContentRequestResult(url);
        }

        public event EventHandler<ContentRequestResult> Completed;

        protected virtual void OnCompleted(ContentRequestResult e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null)
                handler(this, e);
        }

        public override void RunAsync()
        {
            RunAsync(_contentRequestResult.Url);
        }

        protected override void OnDataReady(string result)
        {
            // The same result instance is reused, so running the request again overwrites Content
            // on the object earlier handlers received.
            _contentRequestResult.Content = result;
            OnCompleted(_contentRequestResult);
        }
    }
}
