// Stand-in for Prime31's FacebookCombo: the dialogs that post for the signed-in person. With a
// session open, a dialog posts on the local identity's own feed: it logs what it posts and
// completes with the post's id in its URL, as the native dialog does; without one it fails.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class FacebookCombo
    {
        private static int _postsCount;

        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            if (!FacebookSession.IsOpen)
            {
                FacebookManager.RaiseDialogFailed(new P31Error("The user is not logged in"));
                return;
            }

            Debug.Log("Facebook: " + dialogType + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
            _postsCount++;
            FacebookManager.RaiseDialogCompletedWithUrl(string.Format("fbconnect://success?post_id={0}_{1}", FacebookSession.UserId, _postsCount));
        }
    }
}
