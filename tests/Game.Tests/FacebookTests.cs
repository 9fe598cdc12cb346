/*
 * The tests sign in through FbManager, point the game at the server on StandInServer.Port with
 * UseServer when the server is needed, and check login state, Facebook session state and popups
 * through UIManager. SignInWithFacebook waits on ServerTools' AuthorizationCompleted event and is
 * also called from other test classes. The sharing test captures Console output to read the posted
 * text.
 */
using System;
using System.IO;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Friends;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Facebook sign-in through FbManager and the Facebook popup, and sharing, with the sign-in
    /// stand-in (a local identity for each device) and the stand-in game server.
    /// </summary>
    public class FacebookTests : ServerTestBase
    {
        /// <summary>
        /// Signs this device's Facebook identity in as the game does and waits for the server.
        /// </summary>
        internal static void SignInWithFacebook()
        {
            bool completed = false;
            Action onCompleted = () => completed = true;
            // The handler is attached before the login starts, so a fast authorization is not
            // missed, and detached afterwards so a later sign-in cannot set this flag.
            ServerTools.Instance.AuthorizationCompleted += onCompleted;
            // FbManager is initialized before FbLogin.
            FbManager.Instance.Initialize();
            FbManager.Instance.FbLogin();
            RunUntil(() => completed);
            ServerTools.Instance.AuthorizationCompleted -= onCompleted;
        }

        private static void Click(GameObject target)
        {
            // Unlike the base Click, this sends OnClick straight to the given object without
            // looking a button up by name.
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
        }

        [Fact]
        public void FbLoginSignsThePlayerInOnTheServerAndFbLogoutEndsTheFacebookSessionToo()
        {
            UseServer(StandInServer.Port);
            int changes = 0;
            // Counts login state changes: 1 after signing in, 2 after logging out.
            ServerTools.Instance.LoginStateChanged += () => changes++;

            SignInWithFacebook();

            Assert.True(ServerTools.Instance.IsLogged);
            Assert.Equal(1, changes);
            Assert.False(FbManager.Instance.IsLoggingNow);

            FbManager.Instance.FbLogout();

            Assert.False(ServerTools.Instance.IsLogged);
            Assert.False(FacebookAndroid.isSessionValid());
            Assert.Equal(2, changes);
        }

        [Fact]
        public void InitializeDropsAFacebookSessionThatTheServerDoesNotHave()
        {
            // Opens a Facebook session directly, with no server login behind it.
            FacebookAndroid.loginWithReadPermissions(new[] { "public_profile" });

            FbManager.Instance.Initialize();

            Assert.False(FacebookAndroid.isSessionValid());
        }

        [Fact]
        public void FbLoginOfflineShowsTheReachabilityPopupAndLeavesTheLoginFree()
        {
            FbManager.Instance.Initialize();
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                FbManager.Instance.FbLogin();
            }
            finally
            {
                // Reachability is restored in finally so later tests have the network again.
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }

            Assert.NotNull(UIManager.Instance.GetUiElement<PopupInternetNotReachable>());
            Assert.False(FbManager.Instance.IsLoggingNow);
            Assert.False(FacebookAndroid.isSessionValid());
        }

        [Fact]
        public void HiddenFacebookPopupSignsInAtOnceAndClosesTwoSecondsAfterTheHint()
        {
            UseServer(StandInServer.Port);
            FbManager.Instance.Initialize();
            // The flag at 0 is the case under test, in which the popup signs in as soon as it
            // opens.
            PlayerPrefs.SetInt("show_Popup_FaceBook", 0);

            UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook);
            RunUntil(() => UIManager.Instance.GetUiElement<PopupHint>() != null);

            Assert.True(ServerTools.Instance.IsLogged);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupFaceBook>());

            // 2.1 s lies just past the two seconds after the hint appeared.
            EngineHost.Run(2.1f);

            Assert.Null(UIManager.Instance.GetUiElement<PopupFaceBook>());
            Assert.Null(UIManager.Instance.GetUiElement<PopupHint>());
        }

        [Fact]
        public void ShareFacebookPopupOpensTheInvitePopupAndClosesWithIt()
        {
            var share = UIManager.Instance.CreateNewUIElement<PopupShareFacebook>(UIElementType.PopupShareFaceBook);
            EngineHost.Frame();

            Click(share.transform.Find("_button").gameObject);
            var invite = UIManager.Instance.GetUiElement<PopupInviteFriend>();
            Assert.NotNull(invite);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupShareFacebook>());

            Click(invite.BtnClose.gameObject);

            Assert.Null(UIManager.Instance.GetUiElement<PopupInviteFriend>());
            Assert.Null(UIManager.Instance.GetUiElement<PopupShareFacebook>());
        }

        [Fact]
        public void ShareAfterAWinPostsTheTextOfTheCurrentLanguageAndIsReportedOnce()
        {
            UseServer(StandInServer.Port);
            SignInWithFacebook();
            LocalizationManager.Instance.ChangeLanguage("ru");
            int shares = 0;
            FbManager.Instance.ShareCompleted += () => shares++;
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // The share's text is read from the console, which is restored in finally even when
            // the share throws.
            Console.SetOut(log);
            try
            {
                // The score goes in as text, so "1,500" appears in the message unchanged; 3 is the
                // level number.
                FbManager.Instance.ShareMessage(FriendsConstants.TypeShare.Win, "1,500", string.Empty, 3);
                EngineHost.Frame();
                EngineHost.Frame();
            }
            finally
            {
                Console.SetOut(console);
            }

            // The Russian text shows that the share used the language chosen above.
            Assert.Contains("description=Я прошёл уровень 3, набрав 1,500 очков, в игре ", log.ToString());
            Assert.Equal(1, shares);
        }
    }
}
