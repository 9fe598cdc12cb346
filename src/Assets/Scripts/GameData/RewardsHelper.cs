/*
 * Sets the coin and gem payout on a level result from its win flag and star count.
 */
namespace Assets.Scripts.GameData
{
    internal class RewardsHelper
    {
        public static void AddLevelRewards(LevelResult levelResult)
        {
            // A loss pays 5 coins and leaves GemsReward unchanged.
            if (!levelResult.IsWin)
            {
                levelResult.XCoinsReward = 5;
            }
            else
            {
                // Stars must already be set. Each star is worth 10 coins and 1 gem, so 2 stars
                // gives 20 coins and 2 gems. A win with any other star count pays only the 5-coin
                // loss amount.
                switch (levelResult.Stars)
                {
                    case 1:
                        levelResult.XCoinsReward = 10;
                        levelResult.GemsReward = 1;
                        break;
                    case 2:
                        levelResult.XCoinsReward = 20;
                        levelResult.GemsReward = 2;
                        break;
                    case 3:
                        levelResult.XCoinsReward = 30;
                        levelResult.GemsReward = 3;
                        break;
                    default:
                        levelResult.XCoinsReward = 5; // should not be here
                        break;
                }
            }
        }
    }
}
