/*
 * Boost subclass whose two constructors only forward a type and amount, or a JSONObject, to
 * BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class ClearDragonBoost : BaseBoost
    {
        #region constructors Methods

        public ClearDragonBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public ClearDragonBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
