/*
 * Plain data holder for one finished level's number, time and score, sent through
 * UCPBinding.LevelComplete or MultipleLevelComplete.
 */
using UnityEngine;

namespace Assets.UnityCrossPromo.Scripts.Parameters
{
	public class LevelCompleteParameters
	{
		public LevelCompleteParameters()
		{
		}

		public LevelCompleteParameters(int level, int time, int score)
		{
			Level = level;
			Time = time;
			Score = score;
		}

		public int Level { get; set; }

		public int Time { get; set; }

		public int Score { get; set; }
	}
}
