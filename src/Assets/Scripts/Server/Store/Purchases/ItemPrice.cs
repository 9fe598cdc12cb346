namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// What a purchase costs: gems or X-coins as a whole number, dollars with cents.
    /// </summary>
    public class ItemPrice
    {
        public ItemPrice(float value, Currency currency)
        {
            Value = value;
            Currency = currency;
        }

        public float Value { get; private set; }

        public Currency Currency { get; private set; }
    }
}
