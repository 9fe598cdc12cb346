/*
 * Shows one incoming energy message with the sender's name, avatar and an accept button, and
 * removes itself through its owning UIMessageList once accepted. Initialization must run before
 * any click, because it stores the sender id and the list. Titles and texts come from localization
 * keys and are reloaded when the language changes.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Friends
{
    public class UIMessageAccept : HelperSubscribe
    {
        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelText;

        [SerializeField]
        private UILabel _labelAccept;

        public UILabel _userNameLabel;
        public UITexture _userAvatarTexture;
        public UIButton buttonAccept;

        /// <summary>
        /// Owning list, set in Initialization; used to remove this row after accepting.
        /// </summary>
        private UIMessageList _UIMessageList;
        public UISprite _userBackGround;
        public UISprite _maskAvatar;

        /// <summary>
        /// Sender id; it keys the avatar lookup as well as the accept and log calls.
        /// </summary>
        private string _id;

        /// <summary>
        /// Virtual, so a subclass can override which texts are loaded.
        /// </summary>
        protected virtual void GetText()
        {
            _labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAcceptTitle");
            _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAcceptText");
            _labelAccept.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyItemMessageAcceptButtonAccept");
        }
       
        protected virtual void OnLanguageChanged()
        {
            GetText();
        }

        public override void Init()
        {
            return;
        }

        public void Initialization(string userNameLabel, string id, UIMessageList messageList, int index)
        {
            // Even rows use "bg_friends_2" and "popUpAvatarMask", odd rows use the other pair.
            _userBackGround.spriteName = index%2 ==0 ? "bg_friends_2" : "bg_friends";
            _maskAvatar.spriteName = index%2 !=0 ? "popUpAvatarMask2" : "popUpAvatarMask";
            _id = id;
            _UIMessageList = messageList;
            _userNameLabel.text = userNameLabel;
            SetIcon(id);
            GetText();
        }

        private void SetIcon(string id)
        {
            if (_userAvatarTexture == null)
            {
                return;
            }

            // The avatar is looked up by sender id; a texture returned at once is shown, and
            // UpdateTexture takes one supplied later through the callback.
            var avatar = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(id, true, UpdateTexture);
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
        /// Accepts the energy, logs the receipt for the same id, then asks the owning list to
        /// remove this row as a MessageAccept item.
        /// </summary>
        private void OnCheckListner(GameObject go)
        {
            ExchangeManager.Instance.AcceptEnergy(_id, false);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogEnergyReceiving(_id);
            _UIMessageList.DestroyItem(UIFriendMessageType.TypeListMessages.MessageAccept, _id);
        }
    }
}
