/*
 * Adds no behaviour; both constructors hand a type and amount, or a JSONObject, to BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class PrismBoost : BaseBoost
    {
        #region constructors Methods

        public PrismBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public PrismBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
