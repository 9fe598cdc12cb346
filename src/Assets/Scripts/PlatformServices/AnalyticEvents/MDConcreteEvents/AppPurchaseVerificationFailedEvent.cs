/*
 * Records a purchase whose validation failed. It is kept as a JSON list of the device id, sku and
 * transaction id for ToString, and as a two-entry string dictionary without the device id.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a purchase that the validation server did not confirm: the product and
    /// the transaction id.
    /// </summary>
    public class AppPurchaseVerificationFailedEvent : ConcreteEvent
    {
        private string _sku;
        private string _transactionId;

        public AppPurchaseVerificationFailedEvent(string sku, string transactionId)
        {
            Type = AnanyticEventType.AppPurchaseVerificationFailedEvent;
            _sku = sku;
            _transactionId = transactionId;

            // Creates the list and adds the device id. Without this call the Adds below would hit
            // a null list.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPurchaseVerificationSkuKey, _sku));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPurchaseTransactionKey, _transactionId));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            // Dictionary.Add throws on an equal key, so the sku key and the transaction key must
            // differ.
            res.Add(PlatformServicesConstants.MDPurchaseVerificationSkuKey, _sku);
            res.Add(PlatformServicesConstants.MDPurchaseTransactionKey, _transactionId);

            return res;
        }
    }
}
