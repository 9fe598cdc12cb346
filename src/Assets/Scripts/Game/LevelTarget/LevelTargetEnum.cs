/*
 * Kinds of level goal; Score is the zero default and Undefined is last.
 */
namespace Assets.Scripts.Game.LevelTarget
{
	public enum LevelTargetEnum
	{
		Score,
		Collect,
		DefeatDragons,
		Digging,
		FeedDragonlings,
		FillBar,
		HatchDragonlingEggs,
		BossFight,
		Prison,
		CapturedDragonling,
        LostDragonlings,
        Undefined
	}
}
