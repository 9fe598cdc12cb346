using Assets.Scripts.Server.Store.Purchases;

namespace Assets.Scripts.Server.DailyBonus
{
    /// <summary>
    /// One day's bonus: an amount of one currency.
    /// </summary>
    public class DailyBonus
    {
        public DailyBonus(Currency currency, int amount)
        {
            Currency = currency;
            Amount = amount;
        }

        public Currency Currency { get; private set; }

        public int Amount { get; private set; }
    }
}
