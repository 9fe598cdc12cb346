/*
 * Profile popup where the player cycles through avatar frames and browses loadout boosts.
 * InitUIHandlers is the entry point. It adds arrow commands to the base Commands map and fetches
 * the available frames. It then picks the layout and builds the boost list before drawing the
 * frame, the avatar photo and the boosts. Frame arrows wrap around framesList, and each step
 * writes the chosen frame to UserStorage and saves it at once. Boost arrows rotate the boosts list
 * in place, and only its first three entries are drawn. A PopupClosed subscription made during
 * setup is removed again in Close.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Boosts.Items;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupProfile : PopupBase
    {
        #region Constants

        private const string TexturesPath = "Textures/UI/GameScene/HUD/";

        #endregion

        #region Inspector variables

        [SerializeField] [Header("Arrow Buttons")] private AudioClip _audioLeftBtnPress;
        [SerializeField] private AudioClip _audioRightBtnPress;

        /// <summary>
        /// Every sprite in this array shows the same current frame; it spans both the single and
        /// the multi layout.
        /// </summary>
        [SerializeField] private UISprite[] _avatarFrame;
        [SerializeField] private UISprite _avatarFrameLeft;
        [SerializeField] private UISprite _avatarFrameRight;

        /// <summary>
        /// Photo textures sit inside the frames; all of them get the same texture and the same
        /// size.
        /// </summary>
        [SerializeField] private UITexture[] _avatarTexture;
        [SerializeField] private LoadOutBoostsPanel _boostsPanel;

        [SerializeField] private UIButton[] _btnChangeAvatarLeft;
        [SerializeField] private UIButton[] _btnChangeAvatarRight;
        [SerializeField] private UIButton _btnChangeBoostLeft;
        [SerializeField] private UIButton _btnChangeBoostRight;

        /// <summary>
        /// Rotated in place by the boost arrows, so index 0 is always the leftmost boost on screen.
        /// </summary>
        private List<Boost> boosts;
        /// <summary>
        /// Position of the current frame in framesList; the arrows keep it within 0..Count-1 by
        /// wrapping.
        /// </summary>
        private int _indexFrame;
        private List<string> framesList;

        /// <summary>
        /// True when more than three frames are available. Only the multi layout draws the left and
        /// right neighbour previews.
        /// </summary>
        private bool _isMultiFrame;
        [SerializeField] private GameObject _multiFrame;
        [SerializeField] private GameObject _singleFrame;

        [Header("Localization")]
        [SerializeField]
        private UILabel _lblTitle;
        [SerializeField]
        private UILabel[] _lblFrames;
        [SerializeField] private UILabel _lblBoosts;
        #endregion
        
        #region Protected meethods

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // Subscribed here and unsubscribed in Close, so each setup must be paired with a Close
            // to avoid stacking handlers.
            UIManager.Instance.PopupClosed += OnResumePopup;

            // Commands.Add relies on the base having created Commands. It throws if two buttons
            // across these arrays share a GameObject name.
            foreach (var btn in _btnChangeAvatarLeft)
                Commands.Add(btn.name, new SimpleActionClickCommand(SetBackAvatar));
            foreach (var btn in _btnChangeAvatarRight)
                Commands.Add(btn.name, new SimpleActionClickCommand(SetNextAvatar));

            Commands.Add(_btnChangeBoostLeft.name, new SimpleActionClickCommand(SetBackBoost));
            Commands.Add(_btnChangeBoostRight.name, new SimpleActionClickCommand(SetNextBoost));

            // Must be filled before Initialize, which looks up the saved frame in this list.
            // SetFrame then needs at least one entry to index.
            framesList = UnitySingleton<AvatarManager>.Instance.GetAllAvailableFrames();
            _isMultiFrame = framesList.Count > 3;
            _multiFrame.SetActive(_isMultiFrame);
            _singleFrame.SetActive(!_isMultiFrame);

            // The panel registers its own commands in the shared map before SetBoosts first
            // initializes it.
            _boostsPanel.InitUIHandlers(Commands);

            Initialize();
            SetFrame();
            SetAvatar();
            SetBoosts();
        }

        private void OnResumePopup(UIElementType obj)
        {
            if (obj == UIElementType.PopupBuyBoost) { }
        }

        #endregion

        #region Private methods

        private void Initialize()
        {
            // The frame the player shows: the one picked here, else the one earned by progress.
            string avatarFrameName = UnitySingleton<AvatarManager>.Instance.GetFrameToPlayer();
            _indexFrame = framesList.FindIndex(x => x == avatarFrameName);
            // A saved frame that is not among the available ones gives way to the first, the
            // default frame.
            if (_indexFrame < 0)
                _indexFrame = 0;

            boosts = new List<Boost>();

            // Each boost is priced for the Loadout shop, but the final Sort by Type replaces the
            // order this amount-sorted list arrives in.
            List<BoostType> tBoostTypeList = UnitySingleton<BoostsManager>.Instance.GetAmountSortedBoostList();

            foreach (var boostType in tBoostTypeList)
            {
                BaseBoost tBaseBoost = UnitySingleton<BoostsManager>.Instance.GetBoostByType(boostType);
                BoostPrice boostPrice =
                    DefaultBoostsPrices.Instance.GetPrice(tBaseBoost.Type, BoostShop.Loadout);
                Boost tBoost = new Boost(boostType, boostPrice.Price, boostPrice.Currency, BoostShop.Loadout);
                boosts.Add(tBoost);
            }
            boosts.Sort((Boost a, Boost b) => a.Type.CompareTo(b.Type));
        }

        public void UpdateBoostsView()
        {
            SetBoosts();
        }

        protected override void GetText()
        {
            _lblTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupProfileTitle");
            foreach (var label in _lblFrames)
            {
                label.text = LocalizationManager.Instance.GetTextValue("KeyPopupProfileFrames");
            }
            _lblBoosts.text = LocalizationManager.Instance.GetTextValue("KeyPopupProfileBoosts");
        }

        private void SetNextAvatar()
        {
            UnitySingleton<AudioManager>.Instance.PlayPopupSound(_audioRightBtnPress);
            // Wraps forward; with five frames, index 4 becomes 5, which is past Count-1 (4), so it
            // resets to 0.
            _indexFrame++;

            if (_indexFrame > framesList.Count - 1)
                _indexFrame = 0;

            // The choice is saved on every click, not when the popup closes.
            UserStorage.Instance.FrameAvatar = framesList[_indexFrame];
            UserStorage.Instance.Save();

            SetFrame();
        }

        private void SetBackAvatar()
        {
            UnitySingleton<AudioManager>.Instance.PlayPopupSound(_audioLeftBtnPress);
            // Wraps backward; with five frames, index 0 becomes -1, which resets to Count-1 (4).
            _indexFrame--;

            if (_indexFrame < 0)
                _indexFrame = framesList.Count - 1;

            UserStorage.Instance.FrameAvatar = framesList[_indexFrame];
            UserStorage.Instance.Save();

            SetFrame();
        }

        private void SetFrame()
        {
            foreach (var frame in _avatarFrame)
                frame.spriteName = framesList[_indexFrame];

            // Neighbour previews wrap like the arrows. With five frames at index 0, the left
            // preview shows framesList[4] and the right one shows framesList[1].
            if (_isMultiFrame)
            {
                if (_indexFrame - 1 < 0)
                {
                    _avatarFrameLeft.spriteName = framesList[framesList.Count - 1];
                }
                else
                {
                    _avatarFrameLeft.spriteName = framesList[_indexFrame - 1];
                }

                if (_indexFrame + 1 > framesList.Count - 1)
                {
                    _avatarFrameRight.spriteName = framesList[0];
                }
                else
                {
                    _avatarFrameRight.spriteName = framesList[_indexFrame + 1];
                }
            }

            SetSizeFrame();
        }

        private void SetSizeFrame()
        {
            int height;
            int width;

            // "frame_avatar" gets a 211 by 211 photo at frame scale 1. Any other frame gets a 155
            // by 155 photo with its frame sprites scaled to 1.38.
            if (framesList[_indexFrame] != "frame_avatar")
            {
                height = 155;
                width = 155;

                foreach (var frame in _avatarFrame)
                {
                    frame.gameObject.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
                }
            }
            else
            {
                height = 211;
                width = 211;

                foreach (var frame in _avatarFrame)
                {
                    frame.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }

            foreach (var photo in _avatarTexture)
            {
                photo.height = height;
                photo.width = width;
            }

            // Side previews exist only in the multi layout. There, a non-default frame is scaled
            // to 1.2 and "frame_avatar" stays at 1.
            if (!_isMultiFrame)
                return;

            if (_avatarFrameRight.spriteName != "frame_avatar")
            {
                _avatarFrameRight.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            else
            {
                _avatarFrameRight.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            if (_avatarFrameLeft.spriteName != "frame_avatar")
            {
                _avatarFrameLeft.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            else
            {
                _avatarFrameLeft.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        private void SetAvatar()
        {
            foreach (var photo in _avatarTexture)
            {
                // When logged in, the cached social-profile texture for the user id is tried
                // first. If it is already available, the local fallback is skipped for that photo.
                if(ServerTools.Instance.IsLogged)
                {
                    photo.mainTexture =
                    UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(
                        ServerTools.Instance.User.Id, true, AvatarLoadingCallback);
                    if ( photo.mainTexture != null)
                        continue;
                }

                // Fallback: the saved avatar name under TexturesPath, or the first default avatar
                // texture when no name is saved.
                photo.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar)
                    ? Resources.Load<Texture>(TexturesPath + UserStorage.Instance.UserAvatar)
                    : Resources.Load<Texture>(TexturesPath + Strings.AvatarTexture[0]);
            }
        }

        /// <summary>
        /// Runs when the remote texture arrives later and overwrites every photo, including any
        /// local fallback set meanwhile.
        /// </summary>
        private void AvatarLoadingCallback(Texture texture)
        {
            foreach (var photo in _avatarTexture)
            {
                // Unity's overloaded null check also skips photo components that have already been
                // destroyed.
                if (photo != null)
                {
                    photo.mainTexture = texture;
                }
            }

        }

        private void SetNextBoost()
        {
            UnitySingleton<AudioManager>.Instance.PlayPopupSound(_audioRightBtnPress);
            // Rotates left, so [A,B,C,D] becomes [B,C,D,A] and the screen then shows B, C and D.
            var firstBoost = boosts[0];
            boosts.Remove(firstBoost);
            boosts.Add(firstBoost);

            SetBoosts();
        }

        private void SetBackBoost()
        {
            UnitySingleton<AudioManager>.Instance.PlayPopupSound(_audioLeftBtnPress);
            // Rotates right, so [A,B,C,D] becomes [D,A,B,C] and the screen then shows D, A and B.
            var lastVariant = boosts[boosts.Count - 1];
            boosts.Remove(lastVariant);
            boosts.Insert(0, lastVariant);

            SetBoosts();
        }

        private void SetBoosts()
        {
            List<Boost> boostsDisplayList = new List<Boost>();

            // Nothing is redrawn when there are three or fewer boosts. Otherwise the panel is
            // rebuilt from the first three boosts, and each one is locked or unlocked according to
            // BoostsManager.
            if (boosts.Count > 3)
            {
                Boost firstBoost = boosts[0];
                Boost secondBoost = boosts[1];
                Boost thirdBoost = boosts[2];

                boostsDisplayList.Add(firstBoost);
                boostsDisplayList.Add(secondBoost);
                boostsDisplayList.Add(thirdBoost);

                _boostsPanel.Initialize(Commands, boostsDisplayList, false);
                foreach (var boost in boostsDisplayList)
                {
                    LoadOutBoostItem boostItem = _boostsPanel.GetBoostItemByType(boost.Type);

                    if (UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(boost.Type))
                    {
                        boostItem.Unlock();
                    }
                    else
                    {
                        boostItem.Lock();
                    }
                }

            }
        }

        #endregion

        #region Base members

        public override void Close()
        {
            base.Close();
            // Unsubscribes after the base close; this matches the subscription made in
            // InitUIHandlers.
            UIManager.Instance.PopupClosed -= OnResumePopup;
        }

        #endregion
    }
}
