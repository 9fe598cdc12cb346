using System;
using System.Collections.Generic;

namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// A packaged deal: several offers (gems, X-coins, no ads, boosts) with their amounts for one
    /// price. Stored as the JSON of Purchase with "offers":{"Gems":50,"BoostBomb":3}.
    /// </summary>
    public class DealPurchase : Purchase
    {
        private const string JsonStringOffers = "offers";

        public DealPurchase()
        {
            Offers = new Dictionary<DealOfferType, int>();
        }

        public DealPurchase(JSONObject data)
            : this()
        {
            InitFromJSON(data);
        }

        /// <summary>
        /// Each offer's amount, in DealOfferType order.
        /// </summary>
        public Dictionary<DealOfferType, int> Offers { get; private set; }

        public override JSONObject ConvertToJSON()
        {
            var result = base.ConvertToJSON();
            var offers = new JSONObject(JSONObject.Type.OBJECT);
            foreach (var offer in Offers)
            {
                offers.AddField(offer.Key.ToString(), offer.Value);
            }
            result.AddField(JsonStringOffers, offers);
            return result;
        }

        public override bool InitFromJSON(JSONObject data)
        {
            base.InitFromJSON(data);
            Offers.Clear();
            var offers = data[JsonStringOffers];
            if (offers == null)
            {
                return true;
            }

            foreach (DealOfferType offerType in Enum.GetValues(typeof(DealOfferType)))
            {
                var amount = 0;
                if (offers.GetField(ref amount, offerType.ToString(), null))
                {
                    Offers.Add(offerType, amount);
                }
            }
            return true;
        }
    }
}
