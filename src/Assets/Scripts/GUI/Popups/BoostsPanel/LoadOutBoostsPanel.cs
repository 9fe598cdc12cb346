/*
 * Fills the loadout popup's three boost slots from the level's boost list, sorted by type unless
 * told otherwise, and locks the unused slots. Initialize points every slot's purchase callback at
 * a per-type tally in PurchasedBoosts, and subscribes to server progress sync so the shown counts
 * refresh from BoostsStorage. InitUIHandlers is a separate step: it makes the buy-button names
 * unique and registers their commands. BlockButtons toggles all child colliders and disables the
 * locked slots again when unblocking.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.BoostsPanel
{
    public class LoadOutBoostsPanel : MonoBehaviour
    {
        /// <summary>
        /// Number of slots used; Initialize and InitUIHandlers index _boostItems up to this.
        /// </summary>
        private const int _maxItemsCount = 3;
        private const int _splitCount = 3;

        [SerializeField]
        private LoadOutBoostItem[] _boostItems;

        [SerializeField]
        private UISprite[] _splits;

        //levelAvailable boosts
        private List<Boost> _levelBoosts;

        /// <summary>
        /// Completed purchases key - BoostType, value - count
        /// </summary>
        public Dictionary<BoostType, int> PurchasedBoosts { get; private set; }

        /// <summary>
        /// Builds a screen-space rectangle around a slot for the tutorial. Other elements leave the
        /// world origin as the point. With factor 1 and a slot at screen (500,300), the result is
        /// Rect(420,190,160,190).
        /// </summary>
        public Rect GetElementRect(TutorialElement tutorialElement)
        {
            Vector3 boostPosition = Vector3.zero;
            switch (tutorialElement)
            {
                case TutorialElement.LoadoutBoost1:
                    boostPosition = _boostItems[0].transform.position;
                    break;
                case TutorialElement.LoadoutBoost2:
                    boostPosition = _boostItems[1].transform.position;
                    break;
                case TutorialElement.LoadoutBoost3:
                    boostPosition = _boostItems[2].transform.position;
                    break;
            }

            var camera = FindObjectOfType<UIRoot>().GetComponentInChildren<Camera>();
            boostPosition = camera.WorldToScreenPoint(boostPosition);

            var contentScale = GetComponentInParent<PopupLoadOut>().GetContentScale();
            // The offsets scale with both the screen's horizontal scale and the popup's content
            // scale.
            float adaptiveFactor = ScreenHelper.ScaleX * contentScale.x;

            return new Rect(boostPosition.x - 80 * adaptiveFactor, boostPosition.y - 110 * adaptiveFactor, 160 * adaptiveFactor, 190 * adaptiveFactor);
        }

        private void SortBoost(List<Boost> boosts)
        {
            // Sorts in place by BoostType's enum order; _levelBoosts is the caller's list, so the
            // caller's list is reordered too.
            boosts.Sort((a, b) => a.Type.CompareTo(b.Type));
        }

        public void Initialize(Dictionary<string, ICommandUI> commands, List<Boost> boosts, bool isNeedSort = true)
        {
            _levelBoosts = boosts;

            if (isNeedSort)
            {
                SortBoost(_levelBoosts);
            }

            // Uses at most three boosts, e.g. five boosts use 3 and two use 2.
            int boostCount = _maxItemsCount >= _levelBoosts.Count ? _levelBoosts.Count : _maxItemsCount;

            if (boostCount > 0)
            {
                for (var i = 0; i < boostCount; i++)
                {
                    var boostInfo = _levelBoosts[i];
                    int price = boostInfo.Price;
                    BoostType type = boostInfo.Type;
                    BoostCurrency currency = boostInfo.Currency;
                    // Initialize reads the owned count from BoostsManager, while UpdateBoostItems
                    // later reads it from BoostsStorage.
                    int count = BoostsManager.Instance.GetBoostByType(type).Amount.TotalValue;
                    
                    _boostItems[i].UpdateView(type, count, price, currency);

                    // Slot i maps to the element i places after LoadoutBoost1, matching the cases
                    // in GetElementRect.
                    _boostItems[i].TutorialElement = TutorialElement.LoadoutBoost1 + i;
                }

                if (boostCount < _maxItemsCount)
                {
                    for (var i = boostCount; i < _maxItemsCount; i++)
                    {
                        _boostItems[i].Lock();
                    }
                }
            }
            else
            {
                for (int i = 0; i < _maxItemsCount; i++)
                {
                    _boostItems[i].Lock();
                }
            }


            // Every slot gets the callback, locked ones included.
            foreach (var boostItem in _boostItems)
            {
                boostItem.SetPurchaseCompletedCallback(BoostPurchaseCompleted);
            }

            // A new tally is created on each Initialize, so counts cover only purchases made since
            // then.
            PurchasedBoosts = new Dictionary<BoostType, int>();
            ServerTools.Instance.ProgressSynchronized += ServerTools_ProgressSynchronized;

        }

        /// <summary>
        /// Counts completed purchases per type, e.g. buying the same type twice leaves 2 under that
        /// key.
        /// </summary>
        private void BoostPurchaseCompleted(BoostType boostType)
        {
            if (PurchasedBoosts.ContainsKey(boostType))
            {
                PurchasedBoosts[boostType]++;
            }
            else
            {
                PurchasedBoosts.Add(boostType, 1);
            }
        }

        private void ServerTools_ProgressSynchronized()
        {
            UpdateBoostItems();
        }

        public void UpdateBoostItems()
        {
            // Uses the same cap as Initialize; needs Initialize to have run first so that
            // _levelBoosts is set.
            int boostCount = _maxItemsCount >= _levelBoosts.Count ? _levelBoosts.Count : _maxItemsCount;

            for (var i = 0; i < boostCount; i++)
            {
                var boostInfo = _levelBoosts[i];
                
                var price = boostInfo.Price;
                var type = boostInfo.Type;
                var currency = boostInfo.Currency;
                var count = BoostsStorage.Instance.GetBoostByType(type).Amount.TotalValue;
                
                _boostItems[i].UpdateView(type, count, price, currency);
            }
        }

        public void InitUIHandlers(Dictionary<string, ICommandUI> commands)
        {
            for (var i = 0; i < _maxItemsCount; i++)
            {
                // Appends the index to each button name, e.g. X becomes X0, X1 and X2, so the
                // shared dictionary gets distinct keys.
                _boostItems[i].BuyButton.name += i;
                _boostItems[i].InitUIHandlers(commands);
            }
        }

        private void HidePanel()
        {
            gameObject.SetActive(false);
        }

        public void BlockButtons(bool value)
        {
            // Covers every BoxCollider under the panel, not just the slots.
            var buttons = GetComponentsInChildren<BoxCollider>();

            foreach (var button in buttons)
            {
                button.enabled = !value;
            }

            // Unblocking turns every collider back on, so locked slots must be disabled again
            // right after.
            if (!value)
            {
                BlockInaccessibleItems();
            }
        }

        private void BlockInaccessibleItems()
        {
            foreach (var boostItem in _boostItems)
            {
                if (boostItem.IsLocked())
                {
                    boostItem.BuyButton.isEnabled = false;
                    boostItem.GetComponent<Collider>().enabled = false;
                }
            }
        }

        private void OnDestroy()
        {
            ServerTools.Instance.ProgressSynchronized -= ServerTools_ProgressSynchronized;
        }

        public LoadOutBoostItem[] GetBoostItems()
        {
            return _boostItems;
        }

        /// <summary>
        /// Returns the first slot whose type matches; a slot never given data holds
        /// default(BoostType) and can match that value.
        /// </summary>
        public LoadOutBoostItem GetBoostItemByType(BoostType type)
        {
            foreach (var boostItem in _boostItems)
            {
                if (boostItem.GetBoostType() == type)
                    return boostItem;
            }

            return null;
        }
    }
}
