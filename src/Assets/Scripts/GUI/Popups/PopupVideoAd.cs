/*
 * Shows a video-ad popup in one of two states, Offer or Reward, for a given reward amount and
 * level. Initialize stores the amount and level and then calls SetPopupType. SetPopupType switches
 * the visible button, the icon and the texts together. The Offer state shows a watch button that
 * starts the ad. The Reward state shows a cool button instead. Every way of leaving the popup,
 * including the Close override, closes it and then opens the load-out popup for the stored level
 * number.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupVideoAd : PopupBase
    {
        #region Variables

        /// <summary>
        /// Sprite names in the UI atlas: the play picture marks the offer, and the energy picture
        /// marks the granted reward.
        /// </summary>
        private const string _offerIconName = "play_pic";
        private const string _rewardIconName = "energy_pic";

        /// <summary>
        /// Drives the button, icon and text choice in UpdateButton, UpdateIcon and GetText; it is
        /// changed only through SetPopupType.
        /// </summary>
        private VideoAdPopupType _popupType;

        [SerializeField]
        private UILabel _description;

        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UIButton _watchButton;

        [SerializeField]
        private UIButton _coolButton;

        [SerializeField]
        private UISprite _icon;

        /// <summary>
        /// Inserted as the {0} argument of the description format; it is still 0 if SetPopupType is
        /// called before Initialize.
        /// </summary>
        private int _rewadrAmount;

        /// <summary>
        /// The level passed to the load-out popup that opens when this popup closes.
        /// </summary>
        private int _levelNumber;

        private string _offerDescriptionFormat;
        private string _rewardDescriptionFormat;

        private string _offerTitleText;
        private string _rewardTitleText;

        #endregion

        #region Private Functions

        /// <summary>
        /// Loads both format and title strings, then fills the labels for the current type.
        /// Example: with a reward amount of 5 in Offer state, the description is the offer format
        /// with 5 in place of {0}.
        /// </summary>
        private void GetText()
        {
            _offerDescriptionFormat = LocalizationManager.Instance.GetTextValue("KeyPopupVideoAdOfferDescription");
            _rewardDescriptionFormat = LocalizationManager.Instance.GetTextValue("KeyPopupVideoAdRewardDescription");

            _offerTitleText = LocalizationManager.Instance.GetTextValue("KeyPopupVideoAdOfferTitle");
            _rewardTitleText = LocalizationManager.Instance.GetTextValue("KeyPopupVideoAdRewardTitle");

            if (_popupType == VideoAdPopupType.Offer)
            {
                _description.text = string.Format(_offerDescriptionFormat, _rewadrAmount);
                _title.text = _offerTitleText;
            }
            else
            {
                _description.text = string.Format(_rewardDescriptionFormat, _rewadrAmount);
                _title.text = _rewardTitleText;
            }
        }

        protected override void InitUIHandlers()
        {
            // Replaces the whole command dictionary. Its keys are the button GameObject names
            // "WatchButton" and "CloseButton".
            Commands = new Dictionary<string, ICommandUI>
            {
                { "WatchButton", new SimpleActionClickCommand(WatchClickCommand) },
                { "CloseButton", new SimpleActionClickCommand(CloseClickCommand) },
            };

            // The cool button is wired through its NGUI onClick list rather than through Commands.
            _coolButton.onClick.Add(new EventDelegate(CoolClickCommand));

            // Logged once, when the handlers are set up, as the popup is presented.
            PlatformServices.PlatformServices.Instance.LogVideoAdPresented();
        }

        protected override void FillUIElementsInfo()
        {
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupLevel);
        }

        #endregion

        #region Public Functions

        public void Initialize(VideoAdPopupType type, int rewadrAmount, int levelNumber)
        {
            _rewadrAmount = rewadrAmount;
            _levelNumber = levelNumber;
            // Runs after the amount and level are stored, so the description text it builds
            // already uses the new amount.
            SetPopupType(type);
        }

        /// <summary>
        /// Public, so an already open popup can be switched between states; the buttons, icon and
        /// text are refreshed together.
        /// </summary>
        public void SetPopupType(VideoAdPopupType type)
        {
            _popupType = type;
            UpdateButton();
            UpdateIcon();
            GetText();
        }

        private void UpdateIcon()
        {
            var spriteName = string.Empty;
            if (_popupType == VideoAdPopupType.Offer)
            {
                spriteName = _offerIconName;
            }
            else
            {
                spriteName = _rewardIconName;
            }
            _icon.spriteName = spriteName;
        }

        private void UpdateButton()
        {
            if (_popupType == VideoAdPopupType.Offer)
            {
                _watchButton.gameObject.SetActive(true);
                _coolButton.gameObject.SetActive(false);
            }
            else
            {
                _watchButton.gameObject.SetActive(false);
                _coolButton.gameObject.SetActive(true);
            }
        }

        #endregion

        #region Handlers

        private void ShowLoadOutPopup(int level)
        {
            var popup = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut);
            popup.Initialize(level);
        }

        private void WatchClickCommand()
        {
            // Buttons stay blocked after the ad is requested, and nothing in this class unblocks
            // them.
            BlockButtons(true);
            PlatformServices.PlatformServices.Instance.LogVideoAdClicked();
            PlatformServices.PlatformServices.Instance.ShowVideoAd();
        }

        private void CloseClickCommand()
        {
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            // Calls base.Close directly, because the Close override below routes back into this
            // method.
            base.Close();

            // After the popup closes, the load-out popup for the stored level number is opened.
            ShowLoadOutPopup(_levelNumber);
        }

        private void CoolClickCommand()
        {
            // Same path as CloseClickCommand, but without the close sound.
            base.Close();

            ShowLoadOutPopup(_levelNumber);
            
        }

        public override void Close()
        {
            // Any external close request takes the close-button path, so the load-out popup always
            // follows.
            CloseClickCommand();
        }

        #endregion
    }
}
