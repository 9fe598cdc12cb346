using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.InApps.Items
{
    class InAppXCoins : InAppGameCurrency
    {
        public InAppXCoins(string id, PurchaseType purchaseType) : base(id, purchaseType)
        {
        }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            // The pack's X-coins are credited before the base logs the purchase, whose balances
            // are read after the credit.
            int delta = (PurchaseStorage.Instance.GetPurchase(PurchaseType) as ItemDiscountPurchase).TotalValue;
            UserStorage.Instance.XCoins.Modify(delta);
            DebugLogger.Log($"XCoins OnPurchaseSuccess: delta={delta} newTotalValue={UserStorage.Instance.XCoins.TotalValue}");
            base.OnPurchaseSuccess(transactionData);
        }
    }
}
