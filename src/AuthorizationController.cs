/*
 * Runs cross-promo authorization as a persistent singleton. Initialize takes the uid saved under
 * AnonymousID, or asks AdUtils for one through the SetUid callback, and then logs in if
 * CrossPromoManager reports a logged-in user. Login either runs a coroutine that posts a token to
 * the manager's authorization URL and keeps the session id from the returned cookie, or
 * re-authorizes anonymously with the saved uid. Most successful paths end in Authorize, which
 * passes the uid to UCPBinding, requests actions, schedules a loyalty sync and raises LoginEvent.
 * The in-progress flag turns away overlapping Login calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Assets.UnityCrossPromo.Scripts.Log;
using Assets.UnityCrossPromo.Scripts.Manager;
using Assets.UnityCrossPromo.Scripts.WebFiles;
using Assets.UnityCrossPromo.Scripts;

public class AuthorizationController : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which the anonymous uid is saved and read back.
    /// </summary>
    public const string ANONYMOUS_ID = "AnonymousID";

    private static AuthorizationController _instance;

    /// <summary>
    /// While this is true, Login returns at once. It is cleared by LoginFailed, by the rc 0 branch,
    /// by the anonymous branch of Login and at the end of SetUid.
    /// </summary>
    private bool _authorizationInProgress;
    private string _token;
    /// <summary>
    /// Session id cut from the SET-COOKIE response header. It is sent back as a COOKIE header on
    /// later login requests while the user is logged in.
    /// </summary>
    private string _serverToken;
    private string _uid;

    public delegate void LoginStateChanged(object sender);

    public delegate void LogoutAuthWay(object sender);

    public event LogoutAuthWay LogoutEvent;

    public event LoginStateChanged LoginEvent;

    public bool AnonymousAuthorized { get; private set; }

    public bool FacebookAuthorized { get; private set; }

    public static AuthorizationController Instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = new GameObject("Singleton: AuthorizationController");
                _instance = (AuthorizationController)obj.AddComponent(typeof(AuthorizationController));
            }
            return _instance;
        }
    }

    /// <summary>
    /// The uid is resolved before any login attempt. When no uid is saved, SetUid is handed to
    /// AdUtils as the callback that will store one.
    /// </summary>
    public void Initialize()
    {
        UCPLog.Instance.Log("AuthorizationController", "Initialization started");
        if (PlayerPrefs.HasKey(ANONYMOUS_ID))
        {
            SetUid(PlayerPrefs.GetString(ANONYMOUS_ID));
            UCPLog.Instance.Log("AuthorizationController", "Got uid from PlayerPrefs: AnonymousID");
        }
        else
        {
            UCPLog.Instance.Log("AuthorizationController", "Try to get uid from AdUtils");
            AdUtils.Instance.GetUID(SetUid);
        }
        if (Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.IsLogged)
        {
            this.Login();
        }
        UCPLog.Instance.Log("AuthorizationController", "Initialization is done");
    }
    
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        UCPBinding.StartTimer();
    }

    /// <summary>
    /// A logged-in user goes through the server coroutine. Otherwise the saved anonymous uid is
    /// reused, and nothing happens when no uid has been saved.
    /// </summary>
    public void Login()
    {
        if (_authorizationInProgress == true)
        {
            return;
        }
        _authorizationInProgress = true;
        if (Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.IsLogged)
        {
            StartCoroutine(LoginCoroutine());
        }
        else
        {
            if (PlayerPrefs.HasKey(ANONYMOUS_ID))
            {
                _uid = PlayerPrefs.GetString(ANONYMOUS_ID);
                Authorize(_uid, true);
                _authorizationInProgress = false;
            }
        }
    }

    /// <summary>
    /// A null or empty uid only clears the in-progress flag. Otherwise the uid is saved under
    /// AnonymousID. If a Facebook login is active, the uid is only passed to UCPController with
    /// false and the current login is kept; if not, an anonymous Authorize runs. The web pages are
    /// then downloaded or taken from the cache.
    /// </summary>
    public void SetUid(string uid)
    {
        if (!string.IsNullOrEmpty(uid))
        {
            _authorizationInProgress = true;
            _uid = uid;
            var message = "Uid received: " + _uid;
            UCPLog.Instance.Log("SetUid", message);
            PlayerPrefs.SetString(ANONYMOUS_ID, _uid);
            if (FacebookAuthorized)
            {
                UCPController.Instance.SetAuthorizationData(_uid, false);
            }
            else
            {
                Authorize(_uid, true);
            }
            UCPWebPagesHandler.Instance.DownloadPagesOrGetFromCache();
        }
        _authorizationInProgress = false;
    }

    public void OnLogout()
    {
        if (LogoutEvent != null)
        {
            LogoutEvent(this);
        }
    }

    /// <summary>
    /// The anonymous flag decides which of the two authorization properties becomes true. A
    /// non-anonymous login also asks UCPBinding to merge the saved anonymous profile, when one is
    /// stored.
    /// </summary>
    private void Authorize(string uid, bool anonymous)
    {
        UCPBinding.SetAuthorizationData(uid, anonymous);
        if (!anonymous)
        {
            Debug.Log("Login facebook");
            if (PlayerPrefs.HasKey(ANONYMOUS_ID))
            {
                UCPBinding.MergeProfile(PlayerPrefs.GetString(ANONYMOUS_ID));
            }
        }
        else
        {
            Debug.Log("Login anonymous");
        }
        AnonymousAuthorized = anonymous;
        FacebookAuthorized = !anonymous;
        UCPBinding.GetActions();
		
		//Synchronize with server after authorisation
		Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.SynchronizeLoyaltyWithDelay(3.0f);
		
        // Listeners run after both flags and the action request, so they can read the new
        // authorization state.
        if (LoginEvent != null)
        {
            LoginEvent(this);
        }
    }

    /// <summary>
    /// Each failure path calls LoginFailed and stops the coroutine: a missing token, a request
    /// error, a response without an integer rc, or a non-zero rc.
    /// </summary>
    private IEnumerator LoginCoroutine()
    {
        _token = GetAuthToken();
		
        if (string.IsNullOrEmpty(_token))
        {
            LoginFailed("Failed to obtain auth token.");
            yield break;
        }

        var request = GetRequest();

        yield return request;

        if (!string.IsNullOrEmpty(request.error))
        {
            LoginFailed(request.error);
            yield break;
        }

        // Only the cookie text before its first semicolon is kept, through GetSid.
        if (request.responseHeaders.ContainsKey("SET-COOKIE"))
        {
            string sid = GetSid(request.responseHeaders["SET-COOKIE"]);
            string logMessage = "Received sid";
            UCPLog.Instance.Log("LoginCoroutine", logMessage);
            _serverToken = sid;
            UCPController.Instance.SID = _serverToken;
        }
        var response = new JSONObject(request.text);
        int rc;
        if (response.HasField("rc") && int.TryParse(response["rc"].ToString(), out rc))
        {
            switch (rc)
            {
                case 0:
                    _authorizationInProgress = false;
                    // Authorizes with the manager's UserId. The login counts as anonymous only if
                    // the manager no longer reports a logged-in user.
                    Authorize(Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.UserId, !Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.IsLogged);
                    break;

                default:
                    LoginFailed(response["msg"].ToString());
                    break;
            }
            // Every parsed rc, zero or not, ends here. Only a missing or unparsable rc reaches the
            // "Unexpected response" failure.
            yield break;               
        }
        LoginFailed("Unexpected response.");
    }

    /// <summary>
    /// Builds a POST whose form carries the token. The COOKIE header is added only when
    /// GetAuthCookie returns a non-empty value, which means the user is logged in and a session id
    /// was already received.
    /// </summary>
    private WWW GetRequest()
    {
        WWWForm loginForm = new WWWForm();
        loginForm.AddField("token", _token);
        string authCookie = GetAuthCookie();
        if (!string.IsNullOrEmpty(authCookie))
        {            
            loginForm.headers.Add("COOKIE", authCookie);
        }
        var request = new WWW(Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.AutorizationUrl, loginForm.data, loginForm.headers);
        return request;
    }

    private void LoginFailed(string error)
    {
        _authorizationInProgress = false;
        var logMessage = string.Format("error: {0}", error);
        UCPLog.Instance.Log("LoginFailed", logMessage);
    }

    /// <summary>
    /// Logged-in users send the manager's access token, and others send the device's unique
    /// identifier.
    /// </summary>
    private string GetAuthToken()
    {
        return Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.IsLogged ? Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.AccessToken : SystemInfo.deviceUniqueIdentifier;
    }

    private string GetAuthCookie()
    {
        return Assets.Scripts.Shared.UnitySingleton<CrossPromoManager>.Instance.IsLogged ? _serverToken : null;
    }

    /// <summary>
    /// Returns the text before the first semicolon: "sid=abc; path=/" gives "sid=abc". Null, an
    /// empty cookie or a cookie without a semicolon gives null.
    /// </summary>
    private string GetSid(string cookie)
    {
        if (string.IsNullOrEmpty(cookie))
        {
            return null;
        }
        int end = cookie.IndexOf(';');
        if (end < 0)
        {
            return null;
        }
        int start = 0;
        return cookie.Substring(start, end - start);
    }
}
