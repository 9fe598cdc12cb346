/*
 * Fixed game-play numbers: digging rows, power-up change counts, the dragon-feed score colour, and
 * a 9 by 9 maximum board with a cell size of 3.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Configuration
{
	public static class GamePlayConstants
	{
		public const int DiggingSimpleBottomRows = 2;
		public const ColorEnum DragonFeedScoreTextColor = ColorEnum.Green;
		public const int AmountOfGemsForChangeByBomb = 7;
		public const int AmountOfGemsForChangeByArrow = 8;
		public const int AmountOfGemsForChangeByPrism = 9;

		public const int MaxCols = 9;
		public const int MaxRows = 9;
		public const int CellSize = 3;
	}
}
