/*
 * Drives the avatar-frame popup, which has four panels: Congratulations, Introducing, KeepPlaying
 * and Reward. Only one panel is visible at a time. When handlers are set up, the popup fills the
 * frame name, the avatar frame sprites and the profile picture from the highest opened level. It
 * also loads the pending rewards from AvatarManager and lays them out. Claiming saves the frame
 * for that level and grants the same reward list that was displayed. The share variant also posts
 * to Facebook or opens the Facebook popup. The caller's callback set through Init receives the
 * stored start-next-level flag when the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Popups.DailyEvent;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using Assets.Scripts.GUI.Managers;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupAvatar : PopupBase
    {
        private const string TexturesPath = "Textures/UI/GameScene/HUD/";
        private const string MaterialsPath = "Materials/UI/GameScene/HUD/";
        private const string AvatarMatCircularName = "Avatar_mat_circular";

        #region SerializeField
        [SerializeField]
        private UISprite[] AvatarFrame;
        [SerializeField]
        private UserRewardItemView[] BoostRewardView;
        [SerializeField]
        private UIButton BtnClimeReward;
        [SerializeField]
        private UIButton BtnClimeShareReward;
        [SerializeField]
        private UIButton BtnOkCongratulations;
        [SerializeField]
        private UIButton BtnOkIntroducing;
        [SerializeField]
        private UIButton BtnOkKeepPlaying;
        [SerializeField]
        private UserRewardItemView CoinsRewardView;
        [SerializeField]
        private GameObject GemsCoinsRewarObject;
        [SerializeField]
        private UserRewardItemView GemsRewardView;
        [SerializeField]
        private UIGrid[] GridReward;
        [SerializeField]
        private UILabel[] FramesNames;
        [SerializeField]
        private UILabel Plus;
        [SerializeField]
        private GameObject PopupCongratulations;
        [SerializeField]
        private GameObject PopupIntroducing;
        [SerializeField]
        private GameObject PopupKeepPlaying;
        [SerializeField]
        private GameObject PopupReward;
        [SerializeField]
        private UILabel TextBtnClaimLabel;
        [SerializeField]
        private UILabel TextBtnClaimShare;
        [SerializeField]
        private UILabel TextIntroducingHeadLabel;
        [SerializeField]
        private UILabel TextMessageCongratulations;
        [SerializeField]
        private UILabel TextMessageIntroducing;
        [SerializeField]
        private UILabel TextMessageKeepPlaying;
        [SerializeField]
        private UILabel TextTitleCongratulations;
        [SerializeField]
        private UILabel TextTitleIntroducing;
        [SerializeField]
        private UILabel TextTitleReward;
        [SerializeField]
        private UILabel TextKeepPlaying;
        [SerializeField]
        private UITexture[] TextureIcon;
        #endregion

        #region Variable
        /// <summary>
        /// Incremented only by SetViewReward for Gems and XCoins entries. SetReward uses it to
        /// decide whether the plus sign and the gems/coins block are shown.
        /// </summary>
        private int _countReward;
        /// <summary>
        /// Read once from PlayerPrefs in InitUIHandlers. After a claim, it decides between moving
        /// to the KeepPlaying panel and closing.
        /// </summary>
        private FramesType _lastShowFrameType;
        /// <summary>
        /// Filled once in InitUIHandlers. SetReward and GetReward both walk this same list, so what
        /// is shown is what is granted.
        /// </summary>
        private IList<UserReward> _rewards;

        /// <summary>
        /// Invoked from OnDestroy with _startNextLevel. The Init(int) overload sets it to null, so
        /// that path reports nothing.
        /// </summary>
        private Action<bool> _callBackAction;

        private bool _startNextLevel;
        #endregion

        #region UnityMethods
        protected override void InitUIHandlers()
        {
            // The base call runs first: it registers the close button and calls GetText. The
            // avatar-specific setup then follows.
            base.InitUIHandlers();
            SetPlayerName();
            SetAvatar();
            // A missing key reads as 0, which is then cast to FramesType.
            _lastShowFrameType = (FramesType) PlayerPrefs.GetInt("LastShowPopupFrameAvatar", 0);
            _rewards = UnitySingleton<AvatarManager>.Instance.GetReward();
            // SetReward must run before GridReposition so that the grids lay out only the reward
            // views it activated.
            SetReward();
            GridReposition();
            // Commands are keyed by the button's GameObject name, so each of these buttons needs a
            // distinct name.
            Commands.Add(BtnOkCongratulations.name, new SimpleActionClickCommand(OnBtnOkCongratulations));
            Commands.Add(BtnOkIntroducing.name, new SimpleActionClickCommand(OnBtnOkIntroducing));
            Commands.Add(BtnOkKeepPlaying.name, new SimpleActionClickCommand(OnBtnOkKeepPlaying));
            Commands.Add(BtnClimeReward.name, new SimpleActionClickCommand(OnBtnClimeReward));
            Commands.Add(BtnClimeShareReward.name, new SimpleActionClickCommand(OnBtnClimeShareReward));
        }
        #endregion

        #region Callback
        private void OnBtnClimeShareReward()
        {
            // The frame is saved and the rewards are granted before the share or login step. A
            // claim counts even if sharing never happens.
            ApplyRewardedAvatar();
            GetReward();

            if (ServerTools.Instance.IsLogged)
            {
                // A logged-in user shares directly. Otherwise the Facebook popup opens with its
                // stored flag set to 0.
                UnitySingleton<FbManager>.Instance.ShareMessage(FriendsConstants.TypeShare.Frame);
            }
            else
            {
                ShowFacebookPopup(false);
            }

            if (_lastShowFrameType == FramesType.Default)
            {
                SetActivePopup(AvatarManager.TypePopupAvatar.KeepPlaying);
            }
            else
            {
                Close();
            }
        }

        private void OnBtnClimeReward()
        {
            ApplyRewardedAvatar();
            GetReward();

            if (_lastShowFrameType == FramesType.Default)
            {
                SetActivePopup(AvatarManager.TypePopupAvatar.KeepPlaying);
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Saves to UserStorage the same avatar sprite name that SetAvatar shows on the frames,
        /// using the highest opened level.
        /// </summary>
        private void ApplyRewardedAvatar()
        {
            var lastLevel = LevelsStorage.Instance.MaxOpenedLevel;
            var rewardedAvatar = UnitySingleton<AvatarManager>.Instance.GetLastAvailableAvatarByLevelNumber(lastLevel);

            UserStorage.Instance.FrameAvatar = rewardedAvatar;
            UserStorage.Instance.Save();
            
        }

        private void OnBtnOkKeepPlaying()
        {
            Close();
        }

        /// <summary>
        /// The Introducing and Congratulations panels both lead to the same Reward panel.
        /// </summary>
        private void OnBtnOkIntroducing()
        {
            SetActivePopup(AvatarManager.TypePopupAvatar.Reward);
        }

        private void OnBtnOkCongratulations()
        {
            SetActivePopup(AvatarManager.TypePopupAvatar.Reward);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Used when the popup should end on the claim flow. The stored flag and callback are
        /// handed back in OnDestroy.
        /// </summary>
        public void Init(AvatarManager.TypePopupAvatar type,bool startNextLevel,Action<bool> callBackAction)
        {
            _startNextLevel = startNextLevel;
            _callBackAction = callBackAction;
            SetActivePopup(type);
        }

        /// <summary>
        /// Opens straight on the KeepPlaying panel with no callback. The given level is substituted
        /// into the localized text of TextKeepPlaying.
        /// </summary>
        public void Init(int level)
        {
            _startNextLevel = false;
            _callBackAction = null;
            SetActivePopup(AvatarManager.TypePopupAvatar.KeepPlaying);
            TextKeepPlaying.text = String.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarKeyTextKeepPlaying"), level);
        }

        private void SetActivePopup(AvatarManager.TypePopupAvatar type)
        {
            // Every panel is hidden first, so a type outside the four cases leaves the popup with
            // no visible panel.
            PopupCongratulations.SetActive(false);
            PopupIntroducing.SetActive(false);
            PopupKeepPlaying.SetActive(false);
            PopupReward.SetActive(false);

            switch (type)
            {
                case AvatarManager.TypePopupAvatar.Congratulations:
                    PopupCongratulations.SetActive(true);
                    break;
                case AvatarManager.TypePopupAvatar.Introducing:
                    PopupIntroducing.SetActive(true);
                    break;
                case AvatarManager.TypePopupAvatar.KeepPlaying:
                    PopupKeepPlaying.SetActive(true);
                    break;
                case AvatarManager.TypePopupAvatar.Reward:
                    PopupReward.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Routes each reward to a view. Gems go to GemsRewardView, XCoins to CoinsRewardView, and
        /// every other type takes the next free BoostRewardView slot in list order. The number of
        /// such other rewards must not exceed the length of BoostRewardView.
        /// </summary>
        private void SetReward()
        {
            var countBoost = 0;

            foreach (var reward in _rewards)
            {
                if (reward.Type != RewardType.Gems && reward.Type != RewardType.XCoins)
                {
                    SetViewReward(reward, BoostRewardView[countBoost]);
                    countBoost++;
                }
                else if (reward.Type == RewardType.Gems)
                {
                    SetViewReward(reward, GemsRewardView);
                }
                else if (reward.Type == RewardType.XCoins)
                {
                    SetViewReward(reward, CoinsRewardView);
                }
            }

            // Example: gems plus coins gives _countReward 2, so the plus sign is shown. Coins
            // alone gives 1, so the block is shown without the plus. No gems or coins gives 0, so
            // the whole block is hidden.
            Plus.enabled = _countReward > 1;
            GemsCoinsRewarObject.SetActive((_countReward != 0));
        }

        private void GridReposition()
        {
            foreach (var grid in GridReward)
            {
                grid.Reposition();
            }
        }

        /// <summary>
        /// Builds the shared frame title from the localized base text plus a suffix for the frame
        /// type of the highest opened level. A frame type without a case here keeps the base text
        /// alone.
        /// </summary>
        private void SetPlayerName()
        {
            var value = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarTextName");

            switch (UnitySingleton<AvatarManager>.Instance.GetFramesType(LevelsStorage.Instance.MaxOpenedLevel))
            {
                case FramesType.Bat:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameBat");
                    break;
                case FramesType.Maya:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameMaya");
                    break;
                case FramesType.Dragon:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameDragon");
                    break;
                case FramesType.Egypt:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameEgypt");
                    break;
                case FramesType.Fishes:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameFishes");
                    break;
                case FramesType.Flame:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameFlame");
                    break;
                case FramesType.Horns:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameHorns");
                    break;
                case FramesType.Ice:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameIce");
                    break;
                case FramesType.Ivy:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameIvy");
                    break;
                case FramesType.Oak:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameOak");
                    break;
                case FramesType.OldWood:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameOldWood");
                    break;
                case FramesType.Sea:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameSea");
                    break;
                case FramesType.Tropic:
                    value += UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyAvatarFrameTropic");
                    break;
            }

            // The same text goes to every label in FramesNames.
            foreach (var nameLabel in FramesNames)
            {
                nameLabel.text = value;
            }
        }

        /// <summary>
        /// Gems and XCoins are labelled "+amount" and counted. Energy is labelled "xamount" and
        /// keeps the view's existing icon. Every other type gets its boost icon and an "xamount"
        /// label. The view is then activated in all cases.
        /// </summary>
        private void SetViewReward(UserReward reward, UserRewardItemView view)
        {
            switch (reward.Type)
            {
                case RewardType.Gems:
                    view.RewardLabel.text = String.Format("+{0}", Assets.Scripts.Shared.Helper.ToCommaString(reward.Amount));
                    _countReward++;
                    break;
                case RewardType.XCoins:
                    view.RewardLabel.text = String.Format("+{0}", Assets.Scripts.Shared.Helper.ToCommaString(reward.Amount));
                    _countReward++;
                    break;
                case RewardType.Energy:
                    view.RewardLabel.text = String.Format("x{0}", Assets.Scripts.Shared.Helper.ToCommaString(reward.Amount));
                    break;
                default:
                    view.RewardIcon.spriteName = Strings.GetBoostIconName(BoostsHelper.GetBoostType(reward.Type));
                    view.RewardLabel.text = String.Format("x{0}", Assets.Scripts.Shared.Helper.ToCommaString(reward.Amount));
                    break;
            }

            view.SetActive(true);
        }

        /// <summary>
        /// Every frame sprite gets the avatar for the highest opened level. The picture comes from
        /// the Facebook image cache when the user is logged in and the texture is already cached.
        /// Otherwise it comes from a Resources texture.
        /// </summary>
        private void SetAvatar()
        {
            foreach (var frame in AvatarFrame)
            {
                var maxLvl = LevelsStorage.Instance.MaxOpenedLevel;
                frame.spriteName = UnitySingleton<AvatarManager>.Instance.GetLastAvailableAvatarByLevelNumber(maxLvl);
            }

            if (ServerTools.Instance.IsLogged)
            {
                // The callback is passed so that a texture delivered later through it overwrites
                // the fallback set below.
                var textureFromFb = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(ServerTools.Instance.User.Id, true, new Action<Texture>(AvatarLoadingCallback));

                if (textureFromFb != null)
                {
                    foreach (var _TextureIcon in TextureIcon)
                    {
                        _TextureIcon.mainTexture = textureFromFb;
                    }

                    // The return skips the local fallback, so a cached Facebook picture is never
                    // replaced by a Resources texture.
                    return;
                }
            }

            foreach (var _TextureIcon in TextureIcon)
            {
                // An empty or null stored avatar name falls back to the first entry of
                // Strings.AvatarTexture under TexturesPath.
                _TextureIcon.mainTexture = string.IsNullOrEmpty(UserStorage.Instance.UserAvatar)
                 ? Resources.Load<Texture>(TexturesPath + Strings.AvatarTexture[0])
                 : Resources.Load<Texture>(TexturesPath + UserStorage.Instance.UserAvatar);
            }
        }

        private void AvatarLoadingCallback(Texture texture)
        {
            foreach (var _TextureIcon in TextureIcon)
            {
                _TextureIcon.mainTexture = texture;
            }
        }

        /// <summary>
        /// Grants the rewards with the same type split that SetViewReward uses for display. Boost
        /// rewards whose type maps to BoostType.Unknown are shown but not granted.
        /// </summary>
        private void GetReward()
        {
            foreach (var reward in _rewards)
            {
                switch (reward.Type)
                {
                    case RewardType.Gems:
                        UserStorage.Instance.ModifyGemValue(reward.Amount);
                        break;
                    case RewardType.XCoins:
                        UserStorage.Instance.ModifyXCoinsValue(reward.Amount);
                        break;
                    case RewardType.Energy:
                        UserStorage.Instance.ModifyEnergy(reward.Amount);
                        break;
                    default:
                        var boostType = BoostsHelper.GetBoostType(reward.Type);

                        if (boostType != BoostType.Unknown)
                        {
                            UnitySingleton<BoostsManager>.Instance.IncreaseBoostAmount(boostType, reward.Amount);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// If the connectivity controller asks to show its popup, that popup replaces the Facebook
        /// popup and the flag is left untouched. Otherwise the flag is stored as 1 or 0 and saved
        /// before the Facebook popup is created.
        /// </summary>
        private void ShowFacebookPopup(bool isNeedShowView)
        {
            if (UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
            {
                UnitySingleton<InternetReachabilityController>.Instance.ShowPopup();
                return;
            }

            PlayerPrefs.SetInt("show_Popup_FaceBook", isNeedShowView ? 1 : 0);
            PlayerPrefs.Save();
            UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Runs on every destroy path, including Close, so the caller hears back even when a claim
        /// closes the popup.
        /// </summary>
        private void OnDestroy()
        {
            if (_callBackAction != null)
            {
                _callBackAction.Invoke(_startNextLevel);
            }
        }
        #endregion

        #region Interface
        /// <summary>
        /// Called by the base InitUIHandlers and again on each language change. The Congratulations
        /// message is formatted with the current highest opened level each time.
        /// </summary>
        protected override void GetText()
        {
            TextMessageIntroducing.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarIntroducing");
            TextMessageCongratulations.text = String.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarCongratulations"), LevelsStorage.Instance.MaxOpenedLevel);
            TextMessageKeepPlaying.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarKeepPlaying");
            TextIntroducingHeadLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarIntroducingHead");
            TextTitleIntroducing.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarTextTitleIntroducing");
            TextTitleCongratulations.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarTextTitleCongratulations");
            TextTitleReward.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarTextTitleReward");
            TextBtnClaimLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarKeyButtonClaim");
            TextBtnClaimShare.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAvatarKeyButtonClaimShare");
        }
        #endregion
    }
}
