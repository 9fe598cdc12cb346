/*
 * Hands out each offer of a deal paid in dollars, then lets InAppGameCurrency do the work every
 * paid purchase shares. The offers come from the DealPurchase given at construction.
 */
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;

namespace Assets.Scripts.InApps.Items
{
    /// <summary>
    /// A deal paid in dollars: each of its offers is handed out (gems, X-coins, no ads, boosts)
    /// before the base logs the purchase, whose balances are read after the credit.
    /// </summary>
    class InAppDeal : InAppGameCurrency
    {
        private readonly DealPurchase _dealPurchase;

        public InAppDeal(string id, PurchaseType purchaseType, DealPurchase dealPurchase)
            : base(id, purchaseType)
        {
            _dealPurchase = dealPurchase;
        }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            // Each offer's value is an amount, e.g. {Gems: 50, XCoins: 10} adds 50 gems and 10
            // X-coins.
            foreach (KeyValuePair<DealOfferType, int> offer in _dealPurchase.Offers)
            {
                switch (offer.Key)
                {
                    case DealOfferType.Gems:
                        UserStorage.Instance.Gems.Modify(offer.Value);
                        break;
                    case DealOfferType.XCoins:
                        UserStorage.Instance.XCoins.Modify(offer.Value);
                        break;
                    // The offer's value is not used here; all ads are removed.
                    case DealOfferType.NoAds:
                        PlatformServices.PlatformServices.Instance.SetNoAds(AdType.All, 1);
                        break;
                    case DealOfferType.Undefined:
                        break;
                    default:
                        // Any other offer type is mapped to a boost type, and its value is added
                        // as that many boosts.
                        BoostsStorage.Instance.IncreaseBoostAmount(BoostsHelper.GetBoostType(offer.Key), offer.Value, true);
                        break;
                }
            }

            base.OnPurchaseSuccess(transactionData);
        }
    }
}
