/*
 * Currencies for pricing a boost, with Default as a third member at 2.
 */
namespace Assets.Scripts.Boosts
{
    public enum BoostCurrency
    {
        XCoins = 0,
        Gems = 1,
        Default = 2
    }
}
