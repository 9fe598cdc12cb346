/*
 * Boost subclass with no members of its own; the type-and-amount and JSONObject constructors both
 * forward to BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class FeedDragonlingBoost : BaseBoost
    {
        #region constructors Methods

        public FeedDragonlingBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public FeedDragonlingBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
