/*
 * Internal to the assembly, since no access modifier is given; both constructors forward to
 * BaseBoost.
 */
namespace Assets.Scripts.Boosts.Items
{
    class FreezeBoost : BaseBoost
    {
        #region constructors Methods

        public FreezeBoost(BoostType type, int amount) : base(type, amount)
        {
        }

        public FreezeBoost(JSONObject obj) : base(obj)
        {
        }

        #endregion constructors Methods
    }
}
