/*
 * Shows one friend row in the send-energy or ask-energy popup and keeps the FriendsManager's
 * selection lists in step with its checkbox. Initialization stores the popup type and the friend,
 * picks alternating sprites from the row index, sets the shortened name and requests the avatar
 * from the image cache. A click on the checkbox adds the friend to, or removes the friend from,
 * the list that matches both the popup type and whether the friend is an invitee.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Friends
{
    public class UIFriendItem : HelperSubscribe
    {
        public UILabel _userNameLabel;
        public UITexture _userAvatarTexture;
        public UISprite _userBackGround;
        public UISprite _maskAvatar;
        public UIToggle chBox;
        /// <summary>
        /// Popup type given to Initialization; decides which manager list a checkbox click updates.
        /// </summary>
        private UIElementType _type;
        private Friend _friend;

        public override void Init()
        {
            return;
        }

        public override void Subscribe()
        {
            UIEventListener.Get(chBox.gameObject).onClick += OnCheckListner;
        }

        public override void Unsubscribe()
        {
            if (UIEventListener.Get(chBox.gameObject).onClick == null)
            {
                return;
            }

            if (chBox.gameObject != null)
            {
                UIEventListener.Get(chBox.gameObject).onClick -= OnCheckListner;
            }
        }

        public void Initialization(UIElementType type, Friend friend, int index)
        {
            // Even indices take the "bg_friends_2" background and the "popUpAvatarMask" mask, odd
            // indices take "bg_friends" and "popUpAvatarMask2", so neighbouring rows alternate.
            _userBackGround.spriteName = (index%2==0) ? "bg_friends_2" : "bg_friends";
            _maskAvatar.spriteName = index%2!=0 ? "popUpAvatarMask2" : "popUpAvatarMask";
            _type = type;
            _friend = friend;
            // A name that fails IsCorrectName is shown as "Friend", then shortened like any other
            // name.
            _userNameLabel.text = HelperMap.ConvertToShortName(Shared.Helper.IsCorrectName(friend.Name) ? friend.Name : "Friend");
            SetIcon();
        }

        /// <summary>
        /// An invitee's avatar is requested by URL under the friend's name, any other friend's by
        /// Id. A texture returned at once is applied here, and UpdateTexture is handed over as the
        /// callback for one supplied later.
        /// </summary>
        private void SetIcon()
        {
            if (_userAvatarTexture == null)
            {
                return;
            }

            Texture avatar = null;
            if (_friend.IsInvite)
            {
                avatar = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForURL(_friend.Name, _friend.Url, true, UpdateTexture);
            }
            else
            {
                avatar = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(_friend.Id, true, UpdateTexture);
            }
            if (avatar != null)
            {
                _userAvatarTexture.mainTexture = avatar;
            }
        }

        /// <summary>
        /// Callback from the image cache; does nothing once the texture field is null.
        /// </summary>
        private void UpdateTexture(Texture avatar)
        {
            if (_userAvatarTexture == null)
            {
                return;
            }
            _userAvatarTexture.mainTexture = avatar;
        }

        /// <summary>
        /// Checked adds and unchecked removes. Within each popup type, a non-invitee goes to that
        /// popup's energy list and an invitee goes to the invite list, so an invitee in the
        /// send-energy popup lands in the invite list. Popup types other than send energy and ask
        /// energy change nothing.
        /// </summary>
        private void OnCheckListner(GameObject go)
        {
            if (chBox.value)
            {
                switch (_type)
                {
                    case UIElementType.PopupSendEnergy:
                        if (!_friend.IsInvite)
                        {
                            UnitySingleton<FriendsManager>.Instance.AddFriendToSendEnergyList(_friend);
                        }
                        else
                        {
                            UnitySingleton<FriendsManager>.Instance.AddFriendToInviteList(_friend);
                        }
                        break;
                    case UIElementType.PopupAskEnergy:
                        if (!_friend.IsInvite)
                        {
                            UnitySingleton<FriendsManager>.Instance.AddFriendToAskEnergyList(_friend);
                        }
                        else
                        {
                            UnitySingleton<FriendsManager>.Instance.AddFriendToInviteList(_friend);
                        }
                        break;
                }
            }
            else
            {
                switch (_type)
                {
                    case UIElementType.PopupSendEnergy:
                        if (!_friend.IsInvite)
                        {
                            UnitySingleton<FriendsManager>.Instance.RemoveFriendToSendEnergyList(_friend);
                        }
                        else
                        {
                            UnitySingleton<FriendsManager>.Instance.RemoveFriendToInviteList(_friend);
                        }
                        break;
                    case UIElementType.PopupAskEnergy:
                        if (!_friend.IsInvite)
                        {
                            UnitySingleton<FriendsManager>.Instance.RemoveFriendToAskEnergyList(_friend);
                        }
                        else
                        {
                            UnitySingleton<FriendsManager>.Instance.RemoveFriendToInviteList(_friend);
                        }
                        break;
                }
            }
        }
    }
}
