namespace Assets.Scripts.Boosts
{
    /// <summary>
    /// What one boost offer costs: an amount in a currency.
    /// </summary>
    public class BoostPrice
    {
        public BoostPrice(int price, BoostCurrency currency)
        {
            Price = price;
            Currency = currency;
        }

        public int Price { get; private set; }

        public BoostCurrency Currency { get; private set; }
    }
}
