/*
 * Wraps the Prime31 Facebook Android plugin for login and sharing, as a Unity singleton.
 * Initialize must run first: it attaches the private handlers to the plugin's static
 * FacebookManager events, and those handlers drive all later state. FbLogin opens the plugin
 * login. The session callback then sends the access token to ServerTools, and the failure callback
 * raises LoginFailed; both clear IsLoggingNow and flip IsFacebookShown through OnUnityHide.
 * ShareMessage builds feed-dialog parameters from PlatformBuildSettings and marks a dialog as
 * pending, so only the first matching result callback for it can raise ShareCompleted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.Game.Managers
{
	public class FbManager : UnitySingleton<FbManager>
	{


		public string AppLink = "https://www.facebook.com/examplegamepage";

		/// <summary>
		/// Read permissions that FbLogin passes as one array to loginWithReadPermissions.
		/// </summary>
		private readonly string[] RequiredPermissions = new[] { "public_profile", "user_friends", "email" };
		

		private readonly string[] DefaultPermissions = new[] { "public_profile" };


		public event Action LoginFailed;
		protected virtual void InvokeLoginFailed()
		{
			// Copying the delegate to a local keeps the null check and the call on the same
			// invocation list, even if a subscriber detaches in between.
			var handler = LoginFailed;
			if (handler != null)
			{
				DebugLogger.Log("FbManager.InvokeLoginFailed " + handler);
				handler();
			}
		}


		public event Action ShareCompleted;

		/// <summary>
		/// True from the start of FbLogin until a session-opened or a login or reauthorization
		/// failure callback arrives. FbLogin returns early while it is set, so only one login runs
		/// at a time.
		/// </summary>
		public bool IsLoggingNow
		{
			get { return _isFbLoggingNow; }
			private set { _isFbLoggingNow = value; }
		}

		public bool IsInitialized
		{
			get { return _isInitialized; }
			private set { _isInitialized = value; }
		}

		/// <summary>
		/// Set only by OnUnityHide. It is true once FbLogin hands over to the plugin UI, and false
		/// again when a login result arrives.
		/// </summary>
		public bool IsFacebookShown
		{
			get { return _isFaceBookShown; }
			private set { _isFaceBookShown = value; }
		}

		private bool _isFbLoggingNow;
		private bool _isFaceBookShown;
		/// <summary>
		/// Called once at the end of Initialize and then cleared. A callback assigned after
		/// Initialize has run is never invoked unless Initialize runs again.
		/// </summary>
		public Action OnInit;
		public Action<bool> OnFacebookShow;
		public Action<bool> OnShareScoresComplete;
		public Action OnInviteFriendsComplete;
		private bool _isInitialized;
		/// <summary>
		/// Set just before ShareMessage opens the dialog, and cleared by the first success, URL or
		/// failure callback. The success and URL handlers ignore events while it is false.
		/// </summary>
		private bool _shareDialogOpened;

		public void Initialize()
		{
			// listen to all events	
			FacebookAndroid.init(true);
			// Initialize is the only place these handlers are attached; without it no login or
			// share result reaches this class.
			FacebookManager.sessionOpenedEvent += OnLogginComplete;
			FacebookManager.loginFailedEvent += OnLoginFailed;
			FacebookManager.reauthorizationSucceededEvent += ReauthorizationComplete;
			FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;

			FacebookManager.shareDialogFailedEvent += ShareFailedEvent;
			FacebookManager.shareDialogSucceededEvent += ShareSucceededEvent;
			FacebookManager.dialogCompletedWithUrlEvent += DialogCompletedWithUrlEvent;
			FacebookManager.dialogFailedEvent += DialogFailedEvent;
			IsInitialized = true;
			
			if (OnInit != null)
			{
				OnInit();
				OnInit = null;
			}

			// With no game-server login, any stored Facebook session is dropped, so the two logins
			// start out matching.
			if (!ServerTools.Instance.IsLogged)
			{
				Logout();
			}
		}

	    private void ReauthorizationComplete()
	    {
	        // A successful reauthorization is handled like a fresh session: the token is read
	        // again and sent to the game server.
	        OnLogginComplete();
	    }

	    private void ReauthorizationFailed(P31Error obj)
	    {
	        // The null error makes OnLoginFailed log an empty message; listeners get the same
	        // LoginFailed event as for a normal failure.
	        OnLoginFailed(null);
	    }

	    private void Update()
	    {
	        
	    }

		public void FbLogin()
		{
			DebugLogger.Log("FBManager. IsLoggingNow = FbLogin()" + IsLoggingNow);
			if (IsLoggingNow)
			{
				return;
			}
			IsLoggingNow = true;
			// When offline, the connectivity popup is shown instead and the flag is reset, so a
			// later FbLogin can proceed.
			if (InternetReachabilityController.Instance.IsShowNeeded)
			{
				InternetReachabilityController.Instance.ShowPopup();
				IsLoggingNow = false;
				return;
			}


			// False means the plugin UI is about to cover the game, so listeners get
			// OnFacebookShow(true) before the login opens.
			OnUnityHide(false);
			// A still-valid session is closed first, so the login below always goes through the
			// plugin with RequiredPermissions.
			if(FacebookAndroid.isSessionValid())
                Logout();
		    FacebookAndroid.loginWithReadPermissions(RequiredPermissions);
			DebugLogger.Log("Login started");

		}

		private void OnLogginComplete()
		{
			DebugLogger.Log("FbManager.OnLogginComplete() ");
			OnUnityHide(true);
			var token = string.Empty;
			token = FacebookAndroid.getAccessToken();
			// An empty token skips the server login, but IsLoggingNow is still cleared below so
			// the user can try again.
			if (token != string.Empty)
			{
				DebugLogger.Log("FbManager.OnLogginComplete() login started = " );
				ServerTools.Instance.Login(token);
			}
			IsLoggingNow = false;
		}

		private void OnLoginFailed(P31Error error)
		{
			DebugLogger.Log("FbManager.OnLoginFailed() " + (error != null ? error.message : string.Empty));
			OnUnityHide(true);
			IsLoggingNow = false;

			InvokeLoginFailed();
		}

		public void ShareScores(int level, int scores, Action<bool> onComplete)
		{
		}

		public void InviteFriends(Action onComplete)
		{
		}

		/// <summary>
		/// Ends both the plugin session and the game-server session; Logout alone touches only the
		/// plugin.
		/// </summary>
		public void FbLogout()
		{
			Logout();
			ServerTools.Instance.Logout();
		}


		private void Logout()
		{
			FacebookAndroid.logout();
		}

		/// <summary>
		/// The parameter is inverted. OnUnityHide(false) means the plugin UI is on top
		/// (IsFacebookShown true), and OnUnityHide(true) means the game is back.
		/// </summary>
		private void OnUnityHide(bool isUnityShown)
		{
			IsFacebookShown = !isUnityShown;
			if (OnFacebookShow != null)
			{
				OnFacebookShow.Invoke(IsFacebookShown);
			}
			IsFacebookShown = IsFacebookShown;
			DebugLogger.Log("Facebook is shown == " + IsFacebookShown);
		}

		protected virtual void OnShareCompleted()
		{
			var handler = ShareCompleted;
			if (handler != null)
			{
				handler();
			}
		}





		/// <summary>
		/// The optional arguments are used per type: Beat uses friendName and score, Passed uses
		/// friendName and level, Win uses level and score, and Frame uses none of them.
		/// </summary>
		public void ShareMessage(FriendsConstants.TypeShare type, string score = null, string friendName = null, int level = 0)
		{
			if (InternetReachabilityController.Instance.IsShowNeeded)
			{
				InternetReachabilityController.Instance.ShowPopup();
				return;
			}

			string shareLink = PlatformBuildSettings.Current.ShareLink;
			string linkPicture = PlatformBuildSettings.Current.GetShareIconLink();
			string fbTitle = PlatformBuildSettings.Current.ProductName;


			string fbMessage = string.Empty;

			// Each key is added exactly once; Dictionary.Add throws on a repeated key.
			var parametrs = new Dictionary<string, string>();
			parametrs.Add("name", fbTitle);
			parametrs.Add("link", shareLink);
			parametrs.Add("caption", string.Empty);




			// Arguments fill the template's {0}, {1}, {2} in the order shown. For example, Win
			// with level 12 and score "3400" passes 12, "3400", then the product name. A type not
			// listed leaves the description empty.
			switch (type)
			{
				case FriendsConstants.TypeShare.Beat:
					fbMessage = string.Format(FriendsConstants.GetShareMessage(FriendsConstants.TypeShare.Beat), friendName, score, PlatformBuildSettings.Current.ProductName);			
					break;
				case FriendsConstants.TypeShare.Passed:
					fbMessage = string.Format(FriendsConstants.GetShareMessage(FriendsConstants.TypeShare.Passed), friendName, level, PlatformBuildSettings.Current.ProductName);
					break;
				case FriendsConstants.TypeShare.Win:
					fbMessage = string.Format(FriendsConstants.GetShareMessage(FriendsConstants.TypeShare.Win), level, score, PlatformBuildSettings.Current.ProductName);					
					break;
				case FriendsConstants.TypeShare.Frame:
					fbMessage = string.Format(FriendsConstants.GetShareMessage(FriendsConstants.TypeShare.Frame), AvatarManager.instance.GetFramesType(LevelsStorage.Instance.MaxOpenedLevel));
					// Frame shares replace the build's share icon with a picture chosen by the
					// player's current frame.
					linkPicture = "https://static.example/builds/lilquest/ShareIcons/Frames/" + AvatarManager.instance.GetFrameToPlayer() + ".png";
					break;
			}

			parametrs.Add("picture", linkPicture);
			parametrs.Add("description", fbMessage);

			// Must be set before showDialog, because the result handlers drop any event that
			// arrives while it is false.
			_shareDialogOpened = true;
			
			FacebookCombo.showDialog("stream.publish", parametrs);
		}


		void CompletionHandler(string s, object o)
		{
			Debug.LogWarning(s);
			Debug.LogWarning(o);
		}


		private void ShareFailedEvent(P31Error obj)
		{
			DebugLogger.Log("FbManager.ShareFailedEvent " + obj.message);
			_shareDialogOpened = false;
		}

		private void ShareSucceededEvent(Dictionary<string, object> obj)
		{
			if (!_shareDialogOpened)
				return;

			DebugLogger.Log("FbManager_ShareFailedEvent ");

			foreach (var value in obj)
			{
				DebugLogger.Log(value);
			}

			_shareDialogOpened = false;
		    // The flag is cleared above, so a later URL callback for the same dialog is ignored
		    // and ShareCompleted fires once. Only this path logs the share to PlatformServices.
		    OnShareCompleted();
		    PlatformServices.PlatformServices.Instance.LogFacebookShare();
		}

		private void DialogCompletedWithUrlEvent(string obj)
		{
			if (!_shareDialogOpened)
				return;

			DebugLogger.Log("FbManager_DialogCompletedWithUrlEvent " + obj);
			_shareDialogOpened = false;

			// Only a result URL containing post_id counts as a completed share; any other URL just
			// closes the pending dialog.
			if(obj.Contains("post_id"))
                OnShareCompleted();		    
		}

		private void DialogFailedEvent(P31Error obj)
		{
			DebugLogger.Log("FbManager_DialogFailedEvent " + obj);
			// Failure callbacks close the pending dialog without raising ShareCompleted.
			_shareDialogOpened = false;
		}
	}
}
