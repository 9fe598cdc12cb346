/*
 * Defines platform-level enums: tracked actions, shortfall currencies, ad kinds and ad states, how
 * a level was started, and where a Facebook join came from.
 */
using UnityEngine;

namespace Assets.Scripts.PlatformServices
{
    internal enum ActionType
    {
        None = 0,
        LevelCompleted,
        LevelFailed,
        LevelStarted,
        LoginToFB,
        Purchase,
        Continue,
        OutOfLives
    }

    public enum NotEnoughType
    {
        Undefined = 0,
        Gems,
        XCoins,
        Energy
    }

    public enum AdType
    {
        Video = 0,
        Banner,
        FullScreen,
        /// <summary>
        /// All follows the three concrete kinds at value 3, so it is a distinct value rather than a
        /// bit combination of them.
        /// </summary>
        All
    }

    public enum AdsState
    {
        Undefined = 0,
        Enabled,
        Disabled
    }

    public enum LevelStartType
    {
        Map = 0,
        Restart,
        Continue
    }

    public enum JoinToFbType
    {
        Unknown = 0,
        InviteFriends,
        AskFriendsForEnergy,
        FriendsPanel,
        FacebookMapButton,
        SettingsPopup,
        SendEnergyMapButton,
        MessagesMapButton
    }
}
