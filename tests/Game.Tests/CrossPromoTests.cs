using Assets.UnityCrossPromo.Actions;
using Assets.UnityCrossPromo.Scripts.Timer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cross-promotion offers and their X-coin rewards: a time offer pays its coins for each
    /// period played while its window is open.
    /// </summary>
    public class CrossPromoTests : EngineTestBase
    {
        [Theory]
        [InlineData(0L, 6)]
        [InlineData(1L, 0)]
        public void TimeOfferPaysItsCoinsForEachPeriodPlayedWhileItsWindowIsOpen(long dateStop, int coins)
        {
            var offer = UCPTimeAction.ActionFromJson(new JSONObject("{\"id\":\"t1\",\"type\":\"time\",\"date_stop\":" + dateStop + ",\"extra_time\":false,\"period\":5,\"loyalty\":3}"));
            int paid = 0;
            UCPTimer.Instance.TimeActionPerformed += number => paid += number;

            UCPTimer.Instance.AddTimeAction(new[] { offer });
            EngineHost.Run(10.1f);

            Assert.Equal(coins, paid);
        }
    }
}
