/*
 * Boost subclass with no behaviour of its own; both constructors pass their arguments straight to
 * BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class ArrowBoost : BaseBoost
    {
        #region constructors Methods

        public ArrowBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public ArrowBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
