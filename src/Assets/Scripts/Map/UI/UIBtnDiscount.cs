/*
 * Keeps the map's offer buttons in step with server state: sale and packaged-deal timers, an ad
 * timer, a daily-event timer and a community button shown only when invites are enabled. Each
 * refresh method reads its storage or manager, turns its timer view on or off, and then
 * repositions the grids so the remaining buttons close up. Timer views are given their own refresh
 * method as the expiry callback, so a button re-checks and hides itself when its countdown ends.
 * Storage, login, ad and hidden-treasure events re-run these refreshes between timer expiries.
 */
namespace Assets.Scripts.Map.UI
{
    using Assets.Scripts.Configuration;
    using Assets.Scripts.GUI.Popups.Shop;
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Map.Manager;
    using Assets.Scripts.Server;
    using Assets.Scripts.Server.DailyEvent;
    using Assets.Scripts.Server.HiddenTreasure;
    using Assets.Scripts.Server.PackagedDeals;
    using Assets.Scripts.Server.Store;
    using Assets.Scripts.Server.Store.Discounts;
    using Assets.Scripts.Shared;
    using UnityEngine;

    public class UIBtnDiscount : HelperSubscribe
    {
        private UIGrid _grid;

        /// <summary>
        /// Ensures the first `Update` hides the sale and deal buttons exactly once.
        /// </summary>
        private bool _isInit;

        [SerializeField]
        private SaleTimerView _timerViewDeals;
        [SerializeField]
        private SaleTimerView _timerViewSales;
        [SerializeField]
        private SaleTimerView _timerViewAd;
        [SerializeField]
        private UITimerDailyEvent dailyEvent;

        [SerializeField]
        private GameObject _buttonFBCommunity;
        [SerializeField]
        private UIGrid _gridRight;

        public override void Init()
        {
            _grid = GetComponent<UIGrid>();
        }

        /// <summary>
        /// Sets up the community button, the daily event and the ad button on start; sales and
        /// deals wait for their storage events.
        /// </summary>
        private void Start()
        {
            SetFBBtnVisible();

            DailyEvent();
            AdvertismentUpdate();
        }
        /// <summary>
        /// When invites are enabled, every child sprite and label of the community button is
        /// switched on; otherwise the whole object is deactivated. Both grids are then laid out
        /// again.
        /// </summary>
        private void SetFBBtnVisible()
        {
            if (PlatformBuildSettings.Current.InvitesEnabled)
            {
                UISprite[] sprites = _buttonFBCommunity.GetComponentsInChildren<UISprite>();
                UILabel[] labels = _buttonFBCommunity.GetComponentsInChildren<UILabel>();

                if (sprites != null)
                {
                    foreach (UISprite s in sprites)
                    {
                        s.enabled = true;
                    }
                }

                if (labels != null)
                {
                    foreach (UILabel labl in labels)
                    {
                        labl.enabled = true;
                    }
                }
            }
            else
            {
                _buttonFBCommunity.SetActive(false);
            }

            _grid.Reposition();
            _gridRight.Reposition();
        }

        public override void Subscribe()
        {
            PurchaseStorage.Instance.Updated += DiscountUpdate;
            PackagedDealsStorage.Instance.Updated += DiscountUpdate;
            DailyEventManager.Instance.Updated += DailyEvent;
            ServerTools.Instance.LoginStateChanged += DailyEvent;

            HiddenTreasureStorage.Instance.TreasureFoundAction += UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction += UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureExpiredAction += UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureOpenedAction += UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureAddChestAction += UpdateGrid;

            AdMapManager.Instance.AdStateChange += AdvertismentUpdate;
        }

        /// <summary>
        /// Hidden-treasure events change which buttons are active, so both grids are laid out
        /// again.
        /// </summary>
        private void UpdateGrid()
        {
            _grid.Reposition();
            _gridRight.Reposition();
        }

        private void DailyEvent()
        {
            // Shown only when an event exists, is available and is not yet completed; in every
            // other case the button is hidden at once.
            if (DailyEventManager.Instance.DailyEvent != null && DailyEventManager.Instance.DailyEventAvailable && !DailyEventManager.Instance.IsDailyEventCompleted)
            {
                DailyEventSetVisible();
                // `CallBackDailyEvent` runs when the event's active time runs out, which hides the
                // button.
                dailyEvent.Initialze(DailyEventManager.Instance.DailyEvent.ActiveTime, CallBackDailyEvent);
            }
            else
            {
                CallBackDailyEvent();
            }
            _grid.Reposition();
            _gridRight.Reposition();
        }

        private void CallBackDailyEvent()
        {
            dailyEvent.SetActive(false);
        }

        private void DailyEventSetVisible()
        {
            dailyEvent.SetActive(true);
        }
        
        private void DiscountUpdate()
        {
            // A sale is shown only when a `Sales` discount exists and reports itself available;
            // the timer calls back into this method on expiry, which hides the button again.
            var discount = PurchaseStorage.Instance.GetDiscount(DiscountType.Sales);
            var isSaleAvailable = discount != null && discount.IsDiscountAvailable;
            if (isSaleAvailable)
            {
                _timerViewSales.Initialze(discount.DiscountTime, DiscountUpdate);
            }
            VisibleButtonSales(isSaleAvailable);

            // The same pattern applies to packaged deals: the button is visible only while an
            // available package exists.
            var package = PackagedDealsStorage.Instance.GetAvailablePackage();
            var isPackageAvailable = package != null && package.IsAvailable;
            if (isPackageAvailable)
            {
                _timerViewDeals.Initialze(package.ActiveTime, DiscountUpdate);
            }
            VisibleButtonDials(isPackageAvailable);

            _grid.Reposition();
            _gridRight.Reposition();
        }

        private void AdvertismentUpdate()
        {
            if (_timerViewAd == null)
            {
                return;
            }

            // No ad state means there is nothing to advertise, so the ad button is hidden.
            if (AdMapManager.Instance.State == null)
            {
                _timerViewAd.SetActive(false);
                return;
            }

            // The ad button needs both a still-current active time and a pending popup; only this
            // branch repositions `_grid`.
            if (AdMapManager.Instance.State.ActiveTime.IsActual 
                && AdMapManager.Instance.IsNeedShowPopup)
            {
                _timerViewAd.Initialze(AdMapManager.Instance.State.ActiveTime, AdvertismentUpdate);
                _timerViewAd.SetActive(true);
                _grid.Reposition();
            } else
            {
                _timerViewAd.SetActive(false);
            }
        }

        private void Update()
        {
            if (_isInit)
            {
                return;
            }

            // The first frame hides both offer buttons; after that, only `DiscountUpdate` decides
            // their visibility.
            VisibleButtonDials(false);
            VisibleButtonSales(false);
            _isInit = true;
        }

        private void VisibleButtonDials(bool isVisible)
        {
            // `SetActive` is called only when the requested state differs from the current one.
            if (_timerViewDeals.gameObject.activeSelf != isVisible)
            {
                _timerViewDeals.gameObject.SetActive(isVisible);
            }
        }

        private void VisibleButtonSales(bool isVisible)
        {
            if (_timerViewSales.gameObject.activeSelf != isVisible)
            {
                _timerViewSales.gameObject.SetActive(isVisible);
            }
        }

        public override void Unsubscribe()
        {
            ServerTools.Instance.LoginStateChanged -= DailyEvent;
            DailyEventManager.Instance.Updated -= DailyEvent;

            PurchaseStorage.Instance.Updated -= DiscountUpdate;
            PackagedDealsStorage.Instance.Updated -= DiscountUpdate;

            HiddenTreasureStorage.Instance.TreasureFoundAction -= UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction -= UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureExpiredAction -= UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureOpenedAction -= UpdateGrid;
            HiddenTreasureStorage.Instance.TreasureAddChestAction -= UpdateGrid;

            AdMapManager.Instance.AdStateChange -= AdvertismentUpdate;
        }
    }
}
