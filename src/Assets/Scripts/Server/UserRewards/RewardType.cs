/*
 * Reward kinds: two currencies, energy and eight boosts, with Undefined as zero.
 */
namespace Assets.Scripts.Server.UserRewards
{
    public enum RewardType
    {
        Undefined,
        Gems,
        XCoins,
        Energy,
        BoostBomb,
        BoostArrow,
        BoostPrism,
        BoostFeedDragonling,
        BoostOpenPrison,
        BoostClearDragon,
        BoostFreeze,
        BoostRain
    }
}
