/*
 * Represents a product tied to the out-of-limit popup, and it sets AdditionalValue to 10 at
 * construction. On success it runs the base handling, then logs the hard purchase and adds
 * PriceInDollars to the user's money spent. Sending statistics adds a purchase event with the
 * transaction id after the base statistics, and failure runs only the base handling.
 */
using UnityEngine;

using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Shared;
using Assets.Scripts.Progress.User;

namespace Assets.Scripts.InApps.Items
{
    public class InAppTime : BaseInApp
    {
        public InAppTime (string id): base(id)
        {
            AdditionalValue = 10;
        }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            base.OnPurchaseSuccess(transactionData);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogHardPurchase(Id, PurchaseType.Unknown, "PopupOutOfLimit", transactionData);
            UserStorage.Instance.ModifyMoneySpentValue(PriceInDollars);
        }

        public override void SendStatictics(string transaction_id, string orderId = null)
        {
            base.SendStatictics(transaction_id, orderId);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPurchaseEvent(Id, "PopupOutOfLimit", PriceInDollars, transaction_id);
        }

        public override void OnPurchaseFail()
        {
            base.OnPurchaseFail();
        }
    }
}
