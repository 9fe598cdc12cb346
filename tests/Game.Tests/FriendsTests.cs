using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Friends;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Friends;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The friends screens and managers with friends and messages from the stand-in game server:
    /// each device signs in with a Facebook identity of its own.
    /// </summary>
    public class FriendsTests : ServerTestBase
    {
        /// <summary>
        /// SendMessage with DontRequireReceiver lets a target without an OnClick handler pass
        /// silently instead of raising Unity's missing-receiver error. The host then advances one
        /// frame, so the click's effects are in place before the next assertion.
        /// </summary>
        private static void Click(GameObject target)
        {
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
        }

        /// <summary>
        /// Signs a new device in with Facebook; a player who wins a level counts as playing.
        /// </summary>
        private static void NewPlayer(bool winsALevel)
        {
            NewDevice();
            FacebookTests.SignInWithFacebook();
            if (winsALevel)
            {
                WinALevel();
            }
        }

        private static void WinALevel()
        {
            // The handler is attached before UpdateLevelProgress, so a synchronization finishing
            // during that call still sets the flag; RunUntil then waits for it.
            bool synchronized = false;
            ServerTools.Instance.ProgressSynchronized += () => synchronized = true;
            LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(1000, 1));
            RunUntil(() => synchronized);
        }

        [Fact]
        public void SendEnergyPopupListsTheFriendsAndThePickedFriendAcceptsTheGiftInTheInbox()
        {
            UseServer(StandInServer.Port);
            NewPlayer(true);
            // Ann's data folder and user are kept before the next NewPlayer makes Bob the current
            // device; setting DataPath back to this folder later continues as Ann.
            var annDevice = EngineHost.DataPath;
            var ann = ServerTools.Instance.User;
            NewPlayer(true);
            var bobId = ServerTools.Instance.User.Id;

            var popup = UIManager.Instance.CreateNewUIElement<PopupSendEnergy>(UIElementType.PopupSendEnergy);
            // The popup's list fills in over the server, so the test waits until a row named after
            // Ann's Name appears before picking it; the row's label is expected to read Player
            // instead.
            RunUntil(() => popup.GetComponentsInChildren<UIFriendItem>().Any(row => row.name == ann.Name));
            var annRow = popup.GetComponentsInChildren<UIFriendItem>().Single(row => row.name == ann.Name);
            Assert.Equal("Player", annRow._userNameLabel.text);
            Click(annRow.chBox.gameObject);
            Click(popup._BtnSend.gameObject);
            // The flag is hooked up after Send is clicked and awaited only after Close, so an
            // Updated event raised within the Send click itself would not count.
            bool sent = false;
            ExchangeManager.Instance.Updated += () => sent = true;
            Click(popup.BtnClose.gameObject);
            RunUntil(() => sent);

            EngineHost.DataPath = annDevice;
            Restart();
            // Back on Ann's device, CheckState asks for waiting requests; exactly one is expected,
            // and its Id is Bob's.
            ExchangeManager.Instance.CheckState();
            RunUntil(() => ExchangeManager.Instance.IsReceivedRequests);
            Assert.Equal(bobId, ExchangeManager.Instance.ReceivedRequests.Single().Id);
            var inbox = UIManager.Instance.CreateNewUIElement<PopupMessageInBox>(UIElementType.PopupMessageInBox);
            EngineHost.Frame();

            // Accepting must remove the message row at once and leave no received requests.
            Click(inbox.GetComponentInChildren<UIMessageAccept>().buttonAccept.gameObject);

            Assert.Null(inbox.GetComponentInChildren<UIMessageAccept>());
            Assert.False(ExchangeManager.Instance.IsReceivedRequests);
        }

        [Fact]
        public void InvitedPersonIsNotListedAgainAndJoiningGivesTheAwardOnce()
        {
            UseServer(StandInServer.Port);
            // Only Bob, created last and so the current device, wins a level; Ann and Cy are left
            // without one and show up in his invite list.
            NewPlayer(false);
            var annDevice = EngineHost.DataPath;
            var ann = ServerTools.Instance.User;
            NewPlayer(false);
            var cy = ServerTools.Instance.User;
            NewPlayer(true);
            var bobDevice = EngineHost.DataPath;
            var bobId = ServerTools.Instance.User.Id;

            var popup = UIManager.Instance.CreateNewUIElement<PopupInviteFriend>(UIElementType.PopupInviteFriend);
            RunUntil(() => popup.GetComponentsInChildren<UIInviteItem>().Any(row => row.name == ann.Name));
            Click(popup.GetComponentsInChildren<UIInviteItem>().Single(row => row.name == ann.Name).chBox.gameObject);
            Click(popup._BtnSend.gameObject);
            // The invite counts as recorded once InviteManager lists Ann's Id under Bob's Id; from
            // then on, the open popup must no longer show her row.
            RunUntil(() => InviteManager.Instance.GetInviteFriends(bobId).ContainsKey(ann.Id));
            Assert.DoesNotContain(popup.GetComponentsInChildren<UIInviteItem>(), row => row.name == ann.Name);
            Assert.False(FriendsManager.Instance.IsCanSendInvite(ann.Name));
            // Invited Ann, listed before Cy, leaves no gap: Cy still gets a row.
            popup.Close();
            popup = UIManager.Instance.CreateNewUIElement<PopupInviteFriend>(UIElementType.PopupInviteFriend);
            RunUntil(() => popup.GetComponentsInChildren<UIInviteItem>().Any(row => row.name == cy.Name));
            Assert.DoesNotContain(popup.GetComponentsInChildren<UIInviteItem>(), row => row.name == ann.Name);

            // Ann joins the game: she wins a level.
            EngineHost.DataPath = annDevice;
            Restart();
            WinALevel();

            EngineHost.DataPath = bobDevice;
            Restart();
            int awards = 0;
            // The handler is attached before Init, so a count reported during initialisation is
            // caught; Ann, the one invited player who joined, is expected to give 1.
            FriendsManager.Instance.NeedRewardForInvites += count => awards = count;
            FriendsManager.Instance.Init();
            RunUntil(() => FriendsManager.Instance.IsInit);
            Assert.Equal(1, awards);
            int gems = UserStorage.Instance.Gems.TotalValue;
            var inbox = UIManager.Instance.CreateNewUIElement<PopupMessageInBox>(UIElementType.PopupMessageInBox);
            EngineHost.Frame();

            // Accepting the award adds FriendsConstant.AwardCount gems once, removes the message,
            // sets Awards back to 0 and empties Bob's invite list, so the same joining cannot
            // reward again.
            Click(inbox.GetComponentInChildren<UIMessageAward>().buttonAccept.gameObject);

            Assert.Equal(gems + FriendsConstant.AwardCount, UserStorage.Instance.Gems.TotalValue);
            Assert.Null(inbox.GetComponentInChildren<UIMessageAward>());
            Assert.Equal(0, FriendsManager.Instance.Awards);
            Assert.Empty(InviteManager.Instance.GetInviteFriends(bobId));
        }

        [Fact]
        public void FriendRowShowsThePictureFromItsUrlAndTheCacheKeepsItForTheNextLaunch()
        {
            using (var pictures = new CannedServer())
            {
                // The canned server answers the picture path with a fixed body and records every
                // request, which later shows whether the picture was fetched twice.
                pictures.Answers["/ann.png"] = "picture";
                var friend = new Friend("7", "Ann Lee", pictures.Url("/ann.png"), true);
                FacebookImageCacheManager.Instance.Initialize();
                var row = ((GameObject)Object.Instantiate(Resources.Load(Strings.PathFriendItem))).GetComponent<UIFriendItem>();

                row.Initialization(UIElementType.PopupSendEnergy, friend, 0);
                // Right after Initialization the texture is still empty because the download has
                // not finished; RunUntil waits for it.
                Assert.Null(row._userAvatarTexture.mainTexture);
                RunUntil(() => row._userAvatarTexture.mainTexture != null);

                // After Restart a new row is asserted at once, with no waiting, so the picture
                // must come from the cache kept from the first launch; the single recorded request
                // shows that no second download was made.
                Restart();
                var again = ((GameObject)Object.Instantiate(Resources.Load(Strings.PathFriendItem))).GetComponent<UIFriendItem>();
                again.Initialization(UIElementType.PopupSendEnergy, friend, 1);

                Assert.NotNull(again._userAvatarTexture.mainTexture);
                Assert.Single(pictures.Requests);
            }
        }
    }
}
