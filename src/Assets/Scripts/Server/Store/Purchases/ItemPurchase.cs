namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// A purchase of Value items: moves, seconds, energy, boosts or a pack of currency. Stored as
    /// the JSON of Purchase with "value" added.
    /// </summary>
    public class ItemPurchase : Purchase
    {
        private const string JsonStringValue = "value";

        public int Value { get; set; }

        public override JSONObject ConvertToJSON()
        {
            var result = base.ConvertToJSON();
            result.AddField(JsonStringValue, Value);
            return result;
        }

        public override bool InitFromJSON(JSONObject data)
        {
            base.InitFromJSON(data);
            var value = 0;
            data.GetField(ref value, JsonStringValue, null);
            Value = value;
            return true;
        }
    }
}
