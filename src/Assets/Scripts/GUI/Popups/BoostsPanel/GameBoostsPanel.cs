/*
 * Runs the in-game row of boost slots and places the row relative to the banner ad strip. Start
 * fills the slots from the level's available boost types, then either hides the ad panel and drops
 * to the bottom or asks the platform to update the banner position. A banner-ad state listener can
 * hide the ad panel later, at most once. Selection state lives in the items: the panel finds the
 * selected one by scanning the first _boostCount slots, and DeselectItem, GetSelectedBoost and
 * OnBoostExpendedActions all build on that scan.
 */
using System;
using Assets.Scripts.Boosts;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.BoostsPanel
{
    public class GameBoostsPanel : MonoBehaviour
    {
        public bool IsInitiated { get; private set; }

        /// <summary>
        /// Slot count that Initialize indexes up to, so the serialized _boostItems needs at least
        /// four entries.
        /// </summary>
        private const int _maxBoostCount = 4;

        [SerializeField]
        public GameObject _adPanel;

        [SerializeField]
        private GameObject _pauseButton;

        [SerializeField]
        private GameBoostItem[] _boostItems;

        private int _availableBoostCount;

        private int _boostCount;

        private GameBoostItem _selectedBoostItem;

        private bool _adPanelHidden;


        /// <summary>
        /// Raised by the items with (isSelected, boost type) whenever a slot is selected or
        /// deselected.
        /// </summary>
        public Action<bool, BoostType> OnChangeState;

        private void Start()
        {
            Initialize();
            SubscribeToBannerAdStateChanged();

            if (NeedHideAdPanel())
            {
                MoveToBottomPosition();
                HideAdPanel();
            }
            else
            {
                UpdateBannerPosition();
            }
        }

        private void UpdateBannerPosition()
        {
            PlatformServices.PlatformServices.Instance.UpdateBannerPosition();
        }

        private void SubscribeToBannerAdStateChanged()
        {
            UserStorage.Instance.BannerAdsStateChanged += OnBannerAdsStateChanged;
        }

        private void UnsubscribeFromBannerAdStateChanged()
        {
            UserStorage.Instance.BannerAdsStateChanged -= OnBannerAdsStateChanged;
        }

        /// <summary>
        /// True when all ads or banner ads are turned off, or when the current level should show no
        /// ad.
        /// </summary>
        private bool NeedHideAdPanel()
        {
            if (PlatformServices.PlatformServices.Instance.GetNoAds(AdType.All) ||
                PlatformServices.PlatformServices.Instance.GetNoAds(AdType.Banner))
            {
                return true;
            }

            if (!PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel())
            {
                return true;
            }

            return false;
        }

        private void HideAdPanel()
        {
            _adPanel.SetActive(false);
            
            // Shifts the pause button down by the ad sprite's height, e.g. y 300 with height 90
            // becomes 210. The shift is relative, so it must run only once.
            _pauseButton.transform.localPosition = new Vector3(_pauseButton.transform.localPosition.x, _pauseButton.transform.localPosition.y - _adPanel.GetComponent<UISprite>().height, _pauseButton.transform.localPosition.z);
            
            _adPanelHidden = true;
        }

        private void MoveToBottomPosition()
        {
            // Places the panel at its parent's origin, taking the space the ad panel used.
            transform.localPosition = Vector3.zero;
        }

        private void OnBannerAdsStateChanged()
        {
            // _adPanelHidden keeps a later state change from hiding the panel and shifting the
            // pause button a second time.
            if (NeedHideAdPanel() && !_adPanelHidden)
            {
                MoveToBottomPosition();
                HideAdPanel();
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes so that the UserStorage event no longer reaches a destroyed panel.
            UnsubscribeFromBannerAdStateChanged();
        }

        public void Initialize()
        {
            IsInitiated = false;

            var availableBoosters = BoostsManager.Instance.LevelAvailableBoostTypes;
            // _boostCount bounds every later loop over the items, so only initialized slots are
            // scanned, refreshed or blocked.
            _boostCount = availableBoosters.Count;
                
            if (_boostCount > 0)
            {
                IsInitiated = true;

                for (var i = 0; i < _boostCount; i++)
                {
                    var type = availableBoosters[i];
                    var count = BoostsManager.Instance.GetBoostByType(type).Amount.TotalValue;
                    _boostItems[i].Initialize(type, count);
                    // Slot i gets the element i places after Boost1; GetBoostItemPosition maps
                    // Boost1 to Boost4 back to indices 0 to 3.
                    _boostItems[i].TutorialElement = TutorialElement.Boost1 + i;
                }

                // Locks the unused slots, e.g. two available types lock slots 2 and 3.
                if (_boostCount < _maxBoostCount)
                {
                    for (var i = _boostCount; i < _maxBoostCount; i++)
                    {
                        _boostItems[i].Lock();
                    }
                }
            }
            else
            {
                for (var i = 0; i < _maxBoostCount; i++)
                {
                    _boostItems[i].Lock();
                }
            }
        }

        private void HidePanel()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Side effect: caches the first selected slot in _selectedBoostItem. When nothing is
        /// selected, the old value stays, but GetSelectedBoost returns null then.
        /// </summary>
        public bool IsAnyBoostSelected()
        {
            for (var i = 0; i < _boostCount; i++)
            {
                if (_boostItems[i].IsSelected())
                {
                    _selectedBoostItem = _boostItems[i];
                    return true;
                }
            }

            return false;
        }

        public void DeselectItem()
        {
            var item = GetSelectedBoost();

            if (item != null)
            {
                item.Deselect();
            }
        }

        public GameBoostItem GetSelectedBoost()
        {
            return IsAnyBoostSelected() ? _selectedBoostItem : null;
        }

        /// <summary>
        /// Refreshes counts from BoostsStorage for the active slots only.
        /// </summary>
        public void UpdateBoostItems()
        {
            for (var i = 0; i < _boostCount; i++)
            {
                var type = _boostItems[i].GetBoostType();
                var amount = BoostsStorage.Instance.GetBoostByType(type).Amount.TotalValue;
                _boostItems[i].UpdateView(amount);
            }
        }

        public void BlockPanel(bool val)
        {
            for (var i = 0; i < _boostCount; i++)
            {
                _boostItems[i].BlockItem(val);
            }
        }

        /// <summary>
        /// Precondition: a slot must be selected, since the result is used without a null check.
        /// </summary>
        public void OnBoostExpendedActions()
        {
            var boostItem = GetSelectedBoost();
            boostItem.OnBoostExpended();
        }

        /// <summary>
        /// Returns the slot's world position for tutorial pointers; any other element gives
        /// Vector3.zero.
        /// </summary>
        public Vector3 GetBoostItemPosition(TutorialElement tutorialElement)
        {
            switch (tutorialElement)
            {
                case TutorialElement.Boost1:
                    return _boostItems[0].transform.position;
                case TutorialElement.Boost2:
                    return _boostItems[1].transform.position;
                case TutorialElement.Boost3:
                    return _boostItems[2].transform.position;
                case TutorialElement.Boost4:
                    return _boostItems[3].transform.position;
                default:
                    return Vector3.zero;
            }
        }
    }
}
