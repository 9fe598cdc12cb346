/*
 * Internal boost subclass, since no access modifier is given, whose two constructors just call
 * BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    class RainBoost : BaseBoost
    {
        #region constructors Methods

        public RainBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public RainBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
