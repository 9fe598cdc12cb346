/*
 * Boost subclass that only forwards its type-and-amount or JSONObject constructor arguments to
 * BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class OpenPrisonBoost : BaseBoost
    {
        #region constructors Methods

        public OpenPrisonBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public OpenPrisonBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
