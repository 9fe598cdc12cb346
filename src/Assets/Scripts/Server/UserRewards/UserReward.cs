using Assets.Scripts.Boosts;
using Assets.Scripts.Progress.User;

namespace Assets.Scripts.Server.UserRewards
{
    /// <summary>
    /// An amount of gems, X-coins, energy or boosts that the player is given.
    /// </summary>
    public class UserReward
    {
        public UserReward(RewardType type, int amount)
        {
            Type = type;
            Amount = amount;
        }

        public RewardType Type { get; private set; }

        public int Amount { get; private set; }

        /// <summary>
        /// Adds the reward to what the player owns. A type that is no currency, no energy and no
        /// boost gives nothing.
        /// </summary>
        public void Apply()
        {
            switch (Type)
            {
                case RewardType.Gems:
                    UserStorage.Instance.ModifyGemValue(Amount);
                    break;
                case RewardType.XCoins:
                    UserStorage.Instance.ModifyXCoinsValue(Amount);
                    break;
                case RewardType.Energy:
                    UserStorage.Instance.ModifyEnergy(Amount);
                    break;
                default:
                    var boostType = BoostsHelper.GetBoostType(Type);
                    if (boostType != BoostType.Unknown)
                    {
                        BoostsManager.Instance.IncreaseBoostAmount(boostType, Amount);
                    }
                    break;
            }
        }
    }
}
