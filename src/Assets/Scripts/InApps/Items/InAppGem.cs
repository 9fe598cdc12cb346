/*
 * Gem pack purchase: on success it reads the gem total from the stored purchase for its
 * PurchaseType, adds it to the user's gems and logs the new total, then runs the inherited success
 * handling.
 */
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.InApps.Items
{
    class InAppGem : InAppGameCurrency
    {
        public InAppGem(string id, PurchaseType purchaseType) : base(id, purchaseType)
        {
        }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            int delta = (PurchaseStorage.Instance.GetPurchase(PurchaseType) as ItemDiscountPurchase).TotalValue;
            UserStorage.Instance.Gems.Modify(delta);
            DebugLogger.Log($"Gems OnPurchaseSuccess: delta={delta} newTotalValue={UserStorage.Instance.Gems.TotalValue}");
            base.OnPurchaseSuccess(transactionData);
        }
    }
}
