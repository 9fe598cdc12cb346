namespace Assets.Scripts.Server.Rating
{
    /// <summary>
    /// One row of a rating: a player and their score. Rows without a user id are the sample rivals
    /// and the signed-out player.
    /// </summary>
    public class RatingData
    {
        public RatingData(string userName, int score)
            : this(null, userName, score)
        {
        }

        public RatingData(string userId, string userName)
            : this(userId, userName, 0)
        {
        }

        public RatingData(string userId, string userName, int score)
        {
            UserId = userId;
            UserName = userName;
            Score = score;
        }

        public string UserId { get; private set; }

        public string UserName { get; private set; }

        public int Score { get; private set; }
    }
}
