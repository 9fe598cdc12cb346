using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Managers.LocalizationManagerData;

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
        /// The template FbManager.ShareMessage formats, in the current language: Beat takes friend,
        /// score and product name, Passed friend, level and product name, Win level, score and
        /// product name, Frame the frame's name.
        /// </summary>
        public static string GetShareMessage(TypeShare type)
        {
            switch (type)
            {
                case TypeShare.Beat:
                    return LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyShareMessageBeat);
                case TypeShare.Passed:
                    return LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyShareMessagePassed);
                case TypeShare.Win:
                    return LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyShareMessageWin);
                case TypeShare.Frame:
                    return LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyShareMessageFrame);
                default:
                    return string.Empty;
            }
        }
    }
}
