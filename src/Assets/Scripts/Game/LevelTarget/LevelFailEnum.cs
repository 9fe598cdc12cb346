/*
 * Reasons a level fails, with None at 0.
 */
namespace Assets.Scripts.Game.LevelTarget {
    public enum LevelFailEnum
	{
		None = 0,
		Moves = 1,
		Time = 2,
	    Health = 3
	}
}
