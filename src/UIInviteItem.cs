/*
 * Shows one invitable friend in the invite list and keeps the FriendsManager's invite selection in
 * step with its checkbox. Initialization sets alternating sprites, the name and the avatar, which
 * is requested by URL under the friend's name. A click adds the friend to the invite list or
 * removes it.
 */
using System;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

public class UIInviteItem : HelperSubscribe
{
    public UILabel _userNameLabel;
    public UITexture _userAvatarTexture;
    public UISprite _maskAvatar;
    public UIToggle chBox;
    private Friend _friend;
    public UISprite _userBackGround;

    public override void Init()
    {
        return;
    }

    /// <summary>
    /// The sprites and _friend are set before the label check, so a missing name label throws
    /// ArgumentNullException after the background and mask have already changed.
    /// </summary>
    public void Initialization(Friend friend, int index)
    {
        _userBackGround.spriteName = (index%2==0) ? "bg_friends_2" : "bg_friends";
        _maskAvatar.spriteName = index%2!=0 ? "popUpAvatarMask2" : "popUpAvatarMask";
        _friend = friend;
        if (_userNameLabel == null)
        {
            throw new ArgumentNullException("userNameLabel");
        }
        // A name that fails IsCorrectName is shown as "Friend" before shortening.
        _userNameLabel.text = HelperMap.ConvertToShortName(Helper.IsCorrectName(_friend.Name)? _friend.Name : "Friend");
        SetIcon(_friend.Name);
    }

    private void SetIcon(string userNameMd5)
    {
        if (_userAvatarTexture == null)
        {
            return;
        }

        // A texture returned at once is shown; UpdateTexture is the callback for one supplied
        // later.
        var avatar = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForURL(userNameMd5, _friend.Url, true, UpdateTexture);
        if (avatar != null)
        {
            _userAvatarTexture.mainTexture = avatar;
        }
    }

    private void UpdateTexture(Texture avatar)
    {
        if (_userAvatarTexture == null)
        {
            return;
        }
        _userAvatarTexture.mainTexture = avatar;
    }

    public override void Subscribe()
    {
        UIEventListener.Get(chBox.gameObject).onClick += OnCheckListner;
    }

    private void OnCheckListner(GameObject go)
    {
        if (chBox.value)
        {
            UnitySingleton<FriendsManager>.Instance.AddFriendToInviteList(_friend);
        }
        else
        {
            UnitySingleton<FriendsManager>.Instance.RemoveFriendToInviteList(_friend);
        }
    }

    /// <summary>
    /// Returns early when no click handler is attached.
    /// </summary>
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
}
