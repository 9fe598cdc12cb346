/*
 * Shows a limited time offer in one of two layouts, a first-time view or a repeat view, each of
 * which can swap to a shared info panel. Initialize picks the layout, starts the countdown from
 * the ad map state when it is still current, and fills in the reward values. It also places the
 * popup so its icon sits over an optional anchor object, and from there it moves to the origin.
 * Prices come from a purchase that GetText picks from the store list. Closing plays the hide
 * animation back toward the start position, raises BeforeClosePopup, waits for the clip to finish
 * and then closes. Buying starts the purchase when it is allowed and closes the popup in either
 * case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Navigation;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using SmartLocalization;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupNoAds : PopupBase
    {
        // Constants
        private const string AnimationPopapNoAdsShow = "No_ads_popap_show";
        private const string AnimationPopapNoAdsHide = "No_ads_popap_hide";
        /// <summary>
        /// The price is placed after a literal dollar sign, so a price of 4.99 shows as "$4.99".
        /// </summary>
        private const string LabelPrice = "${0}";

        /// <summary>
        /// Raised with null event arguments once the hide animation has started, before the wait
        /// and the real close.
        /// </summary>
        public event EventHandler<EventArgs> BeforeClosePopup;

        // Fields
        [SerializeField] private UILabel[] _labelTitle;
        [SerializeField] private UILabel _labelDescriptionInfo;
        [SerializeField] private UILabel[] _labelDescriptionOfferWillExpire;
        [SerializeField] private UILabel[] _labelLimitedTimerOffer;
        [SerializeField] private UILabel[] _timeLabel;
        [SerializeField] private UILabel[] _labelGetItAllFor;
        [SerializeField] private UILabel _labelGamePurchase;
        [SerializeField] private UILabel[] _labelButtonBuy;
        [SerializeField] private UILabel _labelFirstrewardGemValue;
        [SerializeField] private UILabel _labelFirstrewardCoinValue;
        [SerializeField] private UILabel _labelNextrewardGemValue;
        [SerializeField] private UILabel _labelNextrewardCoinValue;
        [SerializeField] private UILabel _labelFirstPriceValue;
        [SerializeField] private UILabel _labelNextPriceValue;
        [SerializeField] private UIButton _firstClose;
        [SerializeField] private UIButton _nextClose;
        [SerializeField] private UIButton _infoClose;
        [SerializeField] private UIButton _firstBuyButton;
        [SerializeField] private UIButton _nextBuyButton;
        [SerializeField] private UIButton _firstInfoButton;
        [SerializeField] private UIButton _nextInfoButton;
        [SerializeField] private SaleTimerView _nextTimer;
        [SerializeField] private SaleTimerView _firstTimer;
        [SerializeField] private GameObject _firstPopup;
        [SerializeField] private GameObject _nextPopup;
        [SerializeField] private GameObject _infoPopup;
        [SerializeField] private Animation _animationFirstPopup;
        [SerializeField] private Animation _animationNextPopup;
        [SerializeField] private GameObject _iconFirstPopup;
        [SerializeField] private GameObject _iconNextPopup;

        private GameObject _anchorObject;
        /// <summary>
        /// Stays at zero when no anchor was ever given, so the popup then opens at the origin.
        /// </summary>
        private Vector3 _startPos = Vector3.zero;
        /// <summary>
        /// When false, the start position is worked out again from the anchor before the hide
        /// movement.
        /// </summary>
        private bool _isOpenedByButton;
        private UIElementType _popupType;
        private ItemDiscountPurchase _purchase;
        private bool _firstShowing;

        /// <summary>
        /// The smallest TotalValue that FindPurchase accepts.
        /// </summary>
        private const int	needValue		= 1;
        private const int	rewardGemValue	= 200;
        private const int	rewardCoinsValue	= 1000;

        public void Initialize(bool firstShowing, GameObject anchorObject = null, bool isOpenedByButton = true)
        {
            _isOpenedByButton = isOpenedByButton;
            // This must be set before the layout, timer, font and position steps below, because
            // Icon, Pupup and GetAnimation all choose by it.
            _firstShowing = firstShowing;
            _popupType = UIElementType.PopupNoAds;

            _infoPopup.SetActive(false);
            _firstPopup.SetActive(firstShowing);
            _nextPopup.SetActive(!firstShowing);

            SetTimerView(firstShowing);
            SetRewarView();
            SetTimerFont();
            UpdateStartPosition(anchorObject);
            // Places the popup at the start position before the show tween runs. Without an
            // anchor, this is the origin or a position from an earlier anchor.
            transform.position = _startPos;

            // The show animation plays only when there is an anchor and an icon for the active
            // layout; otherwise the popup stays where it was placed.
            if (_anchorObject != null && Icon != null)
            {
                PlayAnimationShow();
            }
        }

        private void SetTimerView(bool firstShow)
        {
            // An expired active time leaves both timers without initialization.
            if (!AdMapManager.Instance.State.ActiveTime.IsActual)
                return;

            if (firstShow)
            {
                _firstTimer.Initialze(AdMapManager.Instance.State.ActiveTime, TimeEndCallback);
            }
            else
            {
                _nextTimer.Initialze(AdMapManager.Instance.State.ActiveTime, TimeEndCallback);
            }
        }

        private void SetRewarView()
        {
            _labelFirstrewardGemValue.text = rewardGemValue.ToString();
            _labelNextrewardGemValue.text = rewardGemValue.ToString();
            _labelFirstrewardCoinValue.text = rewardCoinsValue.ToString();
            _labelNextrewardCoinValue.text = rewardCoinsValue.ToString();
        }

        private void TimeEndCallback()
        {
            // Both timers are hidden whichever layout is active.
            _firstTimer.SetActive(false);
            _nextTimer.SetActive(false);
        }

        protected override void GetText()
        {
            // The purchase is chosen here, so any buy click depends on GetText having already run.
            _purchase = FindPurchase(needValue);

            foreach (var label in _labelButtonBuy)
            {
                label.text = string.Format(LabelPrice, _purchase.Price.Value);
            }
            foreach (var label in _labelTitle)
            {
                label.text = LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsTitle");
            }

            _labelGamePurchase.text = LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsGamePurchase");
            // The info text receives the price, the gem reward and the coin reward as format
            // arguments 0, 1 and 2.
            _labelDescriptionInfo.text = string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsDescriptionInfo"), _purchase.Price.Value, rewardGemValue, rewardCoinsValue);

            foreach (var label in _labelDescriptionOfferWillExpire)
            {
                label.text = LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsOfferWillExpire");
            }

            foreach (var label in _labelLimitedTimerOffer)
            {
                label.text = LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsLimitedTimerOffer");
            }

            foreach (var label in _labelGetItAllFor)
            {
                label.text =  string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupNoAdsGetItAllFor"), _purchase.Price.Value);
            }
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // Replaces the whole command table. The keys are button GameObject names, so two
            // buttons that share a name would make the dictionary initializer throw.
            Commands = new Dictionary<string, ICommandUI>
            {
                { _firstClose.name, new SimpleActionClickCommand(CloseClickCommand) },
                { _nextClose.name, new SimpleActionClickCommand(CloseClickCommand) },
                { _infoClose.name, new SimpleActionClickCommand(InfoCloseClickCommand) },
                { _nextBuyButton .name, new SimpleActionClickCommand(BuyClickCommand)  },
                { _firstBuyButton .name, new SimpleActionClickCommand(BuyClickCommand) },
                { _firstInfoButton .name, new SimpleActionClickCommand(InfoClickCommand)  },
                { _nextInfoButton .name, new SimpleActionClickCommand(InfoClickCommand)  }
            };
        }

        protected override void FillUIElementsInfo()
        {
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupOpen);
        }

        private Animation GetAnimation()
        {
            return _firstShowing ? _animationFirstPopup : _animationNextPopup;
        }

        private GameObject Icon
        {
            get { return _firstShowing ? _iconFirstPopup : _iconNextPopup; }
        }

        private GameObject Pupup
        {
            get { return _firstShowing ? _firstPopup : _nextPopup; }
        }

        private void SetTimerFont()
        {
            // The first layout takes its font from the second expiry label and the repeat layout
            // from the first, so the array needs at least two entries.
            var font = _firstShowing ? _labelDescriptionOfferWillExpire[1].ambigiousFont : _labelDescriptionOfferWillExpire[0].ambigiousFont;
            foreach (var time in _timeLabel)
            {
                time.ambigiousFont = font;
            }
        }

        /// <summary>
        /// A null argument keeps the anchor already stored, which lets PlayAnimationHide reuse it.
        /// </summary>
        private void UpdateStartPosition(GameObject anchorObject)
        {
            if (anchorObject != null)
            {
                _anchorObject = anchorObject;
            }

            if (_anchorObject != null && Icon != null)
            {
                // Moves the popup by the offset between the anchor and the icon, so the icon lands
                // on the anchor. For example, anchor (2,1), icon (0.5,-0.5) and popup (0,0,5) give
                // a start of (1.5,1.5,5).
                float xDiff = _anchorObject.transform.position.x - Icon.transform.position.x;
                float yDiff = _anchorObject.transform.position.y - Icon.transform.position.y;
                float x = this.transform.position.x + xDiff;
                float y = this.transform.position.y + yDiff;
                float z = this.transform.position.z;
                _startPos = new Vector3(x, y, z);
            }
        }

        private void PlayAnimationShow()
        {
            GetAnimation().Play(AnimationPopapNoAdsShow);
            // Moves the popup from its start position to the origin over 0.7 seconds.
            iTween.MoveTo(gameObject, new Vector3(0, 0, 0), 0.7f);
        }

        private void PlayAnimationHide()
        {
            if (!_isOpenedByButton)
            {
                // Popups not opened by a button work out the return point again from the current
                // anchor and icon positions; popups opened by a button return to the point set in
                // Initialize.
                UpdateStartPosition(_anchorObject);
            }

            GetAnimation().Play(AnimationPopapNoAdsHide);
            iTween.MoveTo(gameObject, _startPos, 0.7f);
        }

        private IEnumerator AnimatedClose()
        {
            PlayAnimationHide();
            OnBeforeClose();

            // The wait matches the length of the hide clip, so Close runs only after the animation
            // and the 0.7 second tween have had time to play.
            yield return new WaitForSeconds((GetAnimation().GetClip(AnimationPopapNoAdsHide).length));

            Close();
        }

        private void OnBeforeClose()
        {
            // The handler is copied to a local before the null check and the call.
            EventHandler<EventArgs> handler = BeforeClosePopup;

            if (handler != null) 
                handler(this, null);
        }

        private ItemDiscountPurchase FindPurchase(int needValue)
        {
            ItemDiscountPurchase ret = null;
            // After Initialize sets _popupType to PopupNoAds, this chooses the coin purchase list.
            var list = _popupType == UIElementType.PopupNotEnoughGems ? PurchaseStorage.Instance.GemsPurchases : PurchaseStorage.Instance.XCoinsPurchases;
            foreach (var p in list)
            {
                // Returns the first purchase whose TotalValue reaches needValue. If none does, it
                // returns the last purchase in the list, and it returns null for an empty list.
                // For example, values 500 and 1200 with a need of 1 give the 500 purchase.
                if (needValue <= p.TotalValue)
                {
                    return p;
                }

                ret = p;
            }


            return ret;
        }

        private void InfoClickCommand()
        {
            _infoPopup.SetActive(true);
            // The info panel replaces only the active layout; InfoCloseClickCommand turns the same
            // layout back on.
            Pupup.SetActive(false);
        }

        private void CloseClickCommand()
        {
            StartCoroutine(AnimatedClose());
        }

        private void InfoCloseClickCommand()
        {
            _infoPopup.SetActive(false);
            Pupup.SetActive(true);
        }

        private void BuyClickCommand()
        {
            // Buttons stay blocked until OnPurchase_Completed unblocks them.
            BlockButtons(true);

            if (_purchase.CanBuy())
            {
		        _purchase.Buy(OnPurchase_Completed);
            }

            // The animated close runs right away, whether or not a purchase was started.
            CloseClickCommand();
        }

        private bool OnPurchase_Completed()
        {
            BlockButtons(false);

			// Adds the gem reward amount to the user's gems when the purchase completes.
			UserStorage.Instance.Gems.Modify(rewardGemValue);
            return true;
        }
    }
}
