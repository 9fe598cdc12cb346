/*
 * Boost kinds numbered 0 to 7, with Unknown at 8 rather than 0, so a zero default means Bomb.
 */
namespace Assets.Scripts.Boosts
{
    public enum BoostType
    {
        Bomb = 0,
        Arrow = 1,
        Prism = 2,
        FeedDragonling = 3,
        OpenPrison = 4,
        ClearDragon = 5,
        Freeze = 6,
        Rain = 7,
        Unknown = 8
    }
}
