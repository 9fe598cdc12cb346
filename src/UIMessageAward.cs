/*
 * Shows one award message with the number of gems earned from friends and an OK button.
 * Initialization stores the id and the owning list and computes the amount. A click removes the
 * row through the list, accepts the awards in the FriendsManager and removes the invited friends
 * for that id. Texts come from localization and reload when the language changes.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

public class UIMessageAward : HelperSubscribe
{
    [SerializeField]
    private UILabel _labelTitle;

    [SerializeField]
    private UILabel _labelTextTop;

    [SerializeField]
    private UILabel _labelTextBottom;

    [SerializeField]
    private UILabel _labelOk;

    public UIButton buttonAccept;

    private UIMessageList _UIMessageList;
    private string _id;
    public UILabel _userNameLabel;
    public UISprite _userBackGround;

    protected virtual void GetText()
    {
        _labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAwardTitle");
        _labelTextTop.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAwardTextTop");
        _labelTextBottom.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAwardTextBottom");
        _labelOk.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAwardButtonOk");
    }

    protected virtual void OnLanguageChanged()
    {
        GetText();
    }

    public override void Init()
    {
        return;
    }

    public void Initialization(int countFriends, string id, UIMessageList messageList, int index)
    {
        // Only the background alternates here: an even index takes "bg_friends_2", an odd one
        // "bg_friends".
        _userBackGround.spriteName = index%2 ==0 ? "bg_friends_2" : "bg_friends";
        _id = id;
        _UIMessageList = messageList;
        // Gems are the friend count times FriendsConstant.AwardCount, so 3 friends show 3 ×
        // AwardCount. The word "gems" in the label is not localized.
        var item = countFriends*FriendsConstant.AwardCount;
        _userNameLabel.text = string.Format("{0} gems", item);
        GetText();
    }

    public override void Subscribe()
    {
        UIEventListener.Get(buttonAccept.gameObject).onClick += OnCheckListner;
        LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;

    }

    public override void Unsubscribe()
    {
        if (UIEventListener.Get(buttonAccept.gameObject).onClick == null)
        {
            return;
        }

        if (buttonAccept.gameObject != null)
        {
            UIEventListener.Get(buttonAccept.gameObject).onClick -= OnCheckListner;
        }
        LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Row removal is requested first, then the awards are accepted and the invite entries for _id
    /// are removed.
    /// </summary>
    private void OnCheckListner(GameObject go)
    {
        _UIMessageList.DestroyItem(UIFriendMessageType.TypeListMessages.MessageAward, _id);
        UnitySingleton<FriendsManager>.Instance.AcceptAwards();
        InviteManager.Instance.RemoveInviteFriends(_id);
    }

}
