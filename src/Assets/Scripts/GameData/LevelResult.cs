/*
 * Plain data record for the outcome of one played level: win and finish flags, score and stars,
 * move and health counts at the start and at the end, objectives at the start and still left, and
 * the coin and gem payout.
 */
namespace Assets.Scripts.GameData
{
    using System.Collections.Generic;

    public class LevelResult
    {
        public bool IsWin { get; set; }

        public bool IsFinished { get; set; }

        public int TimeOnLevel { get; set; }

        public int Score { get; set; }

        public int Stars { get; set; }

        public int MovesLeft { get; set; }

        public int MovesBought { get; set; }

        /// <summary>
        /// GemsReward and XCoinsReward are set by RewardsHelper.AddLevelRewards from IsWin and
        /// Stars.
        /// </summary>
        public int GemsReward { get; set; }

        public int XCoinsReward { get; set; }

        public int BoostsUsed { get; set; }

        public int HealthLeft { get; set; }

        public Dictionary<string, object> ObjectivesLeft { get; set; }

        public Dictionary<string, object> StartObjectives { get; set; }

        public int StartMoves { get; set; }

        public int StartHealth { get; set; }

        public bool IsDailyEventLevel { get; set; }
    }
}
