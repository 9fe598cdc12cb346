/*
 * Records one real-money purchase in two forms built from the same four fields. The constructor
 * fills the JSON list that ToString prints, and GetCustomParameters builds a string dictionary
 * from those fields. The JSON list starts with the device id, which the dictionary does not carry.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a purchase paid with real money: the product, where it was bought, its
    /// price in dollars and the store's transaction id.
    /// </summary>
    public class AppPurchaseEvent : ConcreteEvent
    {
        private string _productId;
        private string _purchasePlace;
        private float _price;
        private string _transactionId;

        public AppPurchaseEvent(string productId, string purchasePlace, float price, string transactionId)
        {
            Type = AnanyticEventType.AppPurchaseEvent;
            _productId = productId;
            _purchasePlace = purchasePlace;
            _price = price;
            _transactionId = transactionId;

            // Must come before the Adds below. It creates jsonParametersList, which is null until
            // then, and puts the device id first.
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDProductIdKey, _productId));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPurchasePlaceKey, _purchasePlace));
            // The price goes through the float overload, so the JSON keeps it as a number and not
            // as text.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPurchasePriceKey, _price));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPurchaseTransactionKey, _transactionId));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDProductIdKey, _productId);
            res.Add(PlatformServicesConstants.MDPurchasePlaceKey, _purchasePlace);
            // Here the price becomes text, formatted with the current culture's number format.
            res.Add(PlatformServicesConstants.MDPurchasePriceKey, _price.ToString());
            res.Add(PlatformServicesConstants.MDPurchaseTransactionKey, _transactionId);

            return res;
        }
    }
}
