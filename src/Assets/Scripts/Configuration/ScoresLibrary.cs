/*
 * Maps object types to the points they award and holds fixed score tables and bonuses.
 */
using System;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Configuration
{
	internal static class ScoresLibrary
	{
		/// <summary>
		/// Being readonly, these array references cannot be replaced, but any caller can still
		/// write to their elements.
		/// </summary>
		public static readonly int[] DirtScores = {30, 50, 80};
		public static readonly int[] FireScores = {30, 50, 80};
		public static readonly int[] MovingObstacleScores = {30, 50, 80};
		public static readonly int[] DragonScores = {100, 250};
		public const int TrackBonusScore = 50;
		public const int ObjectiveBonus = 1000;

		/// <summary>
		/// Returns 200 for each gem colour, 100 for Slime and Boss, and 500 for the three power-ups
		/// and the listed dragon and prison types. Any other type, such as Undefined, throws
		/// NotImplementedException, so callers must pass only listed types.
		/// </summary>
		public static int GetScore(ObjectTypeEnum objectType)
		{
			switch (objectType)
			{
				case ObjectTypeEnum.GemYellow:
				case ObjectTypeEnum.GemRed:
				case ObjectTypeEnum.GemBlue:
				case ObjectTypeEnum.GemGreen:
				case ObjectTypeEnum.GemPurple:
					return 200;
				case ObjectTypeEnum.PowerUpBomb:
				case ObjectTypeEnum.PowerUpArrow:
				case ObjectTypeEnum.PowerUpPrism:
					return 500;
				case ObjectTypeEnum.Slime:
					return 100;
				case ObjectTypeEnum.Boss:
                    return 100;
                case ObjectTypeEnum.Dragonling:
                    return 500;
                case ObjectTypeEnum.Egg:
                    return 500;
                case ObjectTypeEnum.PrisonDoor:
                    return 500;
                case ObjectTypeEnum.Prisoner:
                    return 500;
                case ObjectTypeEnum.CapturedDragonling:
                    return 500;
                case ObjectTypeEnum.MotherDragonling:
                    return 500;
                case ObjectTypeEnum.LostDragonling:
                    return 500;
                case ObjectTypeEnum.LeapingDragon:
                    return 500;
                default:
					throw new NotImplementedException("No scores for specified object type");
			}
		}
	}
}
