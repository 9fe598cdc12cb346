/*
 * Kinds of level limit: a move count or a time.
 */
namespace Assets.Scripts.Game.LevelTarget
{
    public enum LevelRestrictionEnum
    {
        Moves,
        Time
    }
}
