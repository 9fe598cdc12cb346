/*
 * Stores a level's score and stars; a level counts as finished once its score is above zero.
 */
namespace Assets.Scripts.Progress.Levels
{
	internal class LevelProgress
	{
		public LevelProgress() { }

		public LevelProgress(int score, int stars)
		{
			Score = score;
			Stars = stars;
		}

		public int Score { get; set; }

		public int Stars { get; set; }

		public bool IsFinished { get { return Score > 0; } }
	}
}
