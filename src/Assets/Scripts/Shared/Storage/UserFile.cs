using Assets.Scripts.Engine.UserFileSystem;

namespace Assets.Scripts.Shared.Storage
{
    /// <summary>
    /// The user file that the player's storages keep their values in, so that progress, energy,
    /// currencies and boosts survive a restart.
    /// </summary>
    internal static class UserFile
    {
        private static IUserFile _current;

        public static IUserFile Current
        {
            get { return _current ?? (_current = new UserFilePlayerPrefs()); }
        }
    }
}
