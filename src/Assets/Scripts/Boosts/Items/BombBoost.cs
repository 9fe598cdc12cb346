/*
 * Adds nothing to BaseBoost; it builds from a type and amount or from a JSONObject.
 */
namespace Assets.Scripts.Boosts.Items
{
    public class BombBoost : BaseBoost
    {
        #region constructors Methods

        public BombBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public BombBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
