/*
 * Immutable description of one boost offer: its type, price, the currency of that price and the
 * shop it belongs to, all fixed in the constructor.
 */
namespace Assets.Scripts.Boosts
{
    public class Boost
    {
        public readonly BoostType Type;
        public readonly BoostCurrency Currency;
        public readonly int Price;
        public readonly BoostShop Shop;

        public Boost(BoostType type, int price, BoostCurrency currency, BoostShop shop)
        {
            Type = type;
            Price = price;
            Currency = currency;
            Shop = shop;
        }
    }
}
