namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// The kinds of Facebook share and their message templates.
    /// </summary>
    public static class FriendsConstants
    {
        public enum TypeShare
        {
            Beat,
            Passed,
            Win,
            Frame
        }

        /// <summary>
        /// The template FbManager.ShareMessage formats: Beat takes friend, score and product name,
        /// Passed friend, level and product name, Win level, score and product name, Frame the
        /// frame's name.
        /// </summary>
        public static string GetShareMessage(TypeShare type)
        {
            switch (type)
            {
                case TypeShare.Beat:
                    return "I just beat {0} with {1} points in {2}!";
                case TypeShare.Passed:
                    return "I just passed {0} on level {1} in {2}!";
                case TypeShare.Win:
                    return "I completed level {0} with {1} points in {2}!";
                case TypeShare.Frame:
                    return "I have earned the {0} avatar frame!";
                default:
                    return string.Empty;
            }
        }
    }
}
