using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.Store.Purchases;

namespace Assets.Scripts.Server.PackagedDeals
{
    /// <summary>
    /// A deal offered for a while: {"purchase": purchase, "time": {"start":..., "end":...}}, the
    /// purchase in DealPurchase's JSON.
    /// </summary>
    public class PackagedDeal
    {
        private const string JsonPurchase = "purchase";
        private const string JsonTime = "time";

        public PackagedDeal(JSONObject data)
        {
            Purchase = new DealPurchase(data[JsonPurchase]);
            ActiveTime = new TimeInterval(data[JsonTime]);
        }

        public DealPurchase Purchase { get; private set; }

        public TimeInterval ActiveTime { get; private set; }

        /// <summary>
        /// The deal runs now and its purchase is open to the player.
        /// </summary>
        public bool IsAvailable
        {
            get { return ActiveTime.Contains(System.DateTime.Now) && Purchase.IsAvailable; }
        }
    }
}
