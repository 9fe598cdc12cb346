namespace Assets.Scripts.Server.Friends
{
    public static class FriendsConstant
    {
        /// <summary>
        /// Gems given for each invited friend who has joined the game.
        /// </summary>
        public const int AwardCount = 5;
    }
}
