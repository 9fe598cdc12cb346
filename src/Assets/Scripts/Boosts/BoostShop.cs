/*
 * Two boost shop contexts; Loadout is first, so it is the zero default.
 */
namespace Assets.Scripts.Boosts
{
    public enum BoostShop
    {
        Loadout, InGame
    }
}
