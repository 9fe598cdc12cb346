/*
 * Maps each UI element type to the relative path of its prefab. Every value is built from the
 * private folder constants, so every popup path starts with "Popups/" and the boost description
 * paths add "BoostDescriptionPopups/" after it. The table is a static field that is filled once,
 * when the class is first touched. It holds one entry per listed element type, and several keys
 * can share one path.
 */
using System.Collections.Generic;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Holds only constants and the static lookup table; it has no instance state and no methods.
    /// </summary>
    static class UiConstants
    {
        #region Paths

        /// <summary>
        /// Public root folder for UI prefabs; unlike the two private folder names below, it is not
        /// part of any string in UiPrefabNames, so nothing in this class joins it to those values.
        /// </summary>
        public const string ElementsPrefabsPath = "Prefabs/UI/";

        /// <summary>
        /// Prefix for every value in UiPrefabNames; changing it moves the path of all entries at
        /// once, e.g. Pause becomes the new prefix plus "PopupPause".
        /// </summary>
        private const string _popupsFolder = "Popups/";
        /// <summary>
        /// Second folder level used only by the boost description entries, which join it after the
        /// popups folder, e.g. PopupBoostDescriptionBomb gives
        /// "Popups/BoostDescriptionPopups/PopupBoostDiscriptionBomb".
        /// </summary>
        private const string _boostDescriptionPopups = "BoostDescriptionPopups/";

        #endregion

        /// <summary>
        /// The collection initializer calls Add for each pair, so adding a key that is already
        /// present throws when the class is first initialized. Two different keys may share one
        /// value, as PopupNotEnoughGems and PopupNotEnoughXCoins both give "Popups/PopupNotEnough".
        /// Value names need not follow key names: PopupBoostDescriptionRain maps to "...ClearRain".
        /// Reading a type with no entry through the indexer throws KeyNotFoundException, so
        /// TryGetValue or ContainsKey fits when a type may be missing. Finish level popups sit one
        /// folder deeper, e.g. PopupWin is "Popups/FinishLevelPopups/PopupWin/PopupWin".
        /// </summary>
        public static Dictionary<UIElementType, string> UiPrefabNames =
            new Dictionary<UIElementType, string>
            {
                {UIElementType.DarkAlpha, _popupsFolder + "DarkAlpha"},
                {UIElementType.Pause, _popupsFolder + "PopupPause"},
                {UIElementType.PopupWin, _popupsFolder + "FinishLevelPopups/PopupWin/PopupWin"},
                {UIElementType.PopupLose, _popupsFolder + "FinishLevelPopups/PopupLose/PopupLose"},
                {UIElementType.PopupOutOfLimit, _popupsFolder + "PopupOutOfLimit"},
                {UIElementType.PopupLoadOut, _popupsFolder + "PopupLoadOut"},
                {UIElementType.PopupHelp, _popupsFolder + "PopupHelp"},
                {UIElementType.PopupCredits, _popupsFolder + "PopupCredits"},
                {UIElementType.Settings, _popupsFolder + "PopupSettings"},
                {UIElementType.PlayerInfo, _popupsFolder + "PopupPlayerInfo"},
                {UIElementType.PopupBuyEnergy, _popupsFolder + "PopupBuyEnergy"},
                {UIElementType.RateIt, _popupsFolder + "PopupRateIt"},
                {UIElementType.LoadingBar, _popupsFolder + "PopupLoadingBar"},
                {UIElementType.TimeAttention, _popupsFolder + "PopupTimeAttention"},
                {UIElementType.PopupVideoAd, _popupsFolder + "PopupVideoAd"},
                {UIElementType.PopupNoAds, _popupsFolder + "PopupNoAds"},
                {UIElementType.InternetNotReachable, _popupsFolder + "PopupInternetNotReachable"},
                {UIElementType.PopupNotEnoughGems, _popupsFolder + "PopupNotEnough"},
                {UIElementType.PopupNotEnoughXCoins, _popupsFolder + "PopupNotEnough"},
                {UIElementType.PopupShop, _popupsFolder + "PopupShop"},
                {UIElementType.PopupLoseLife, _popupsFolder + "PopupLoseLife"},
                {UIElementType.PopupFaceBook, _popupsFolder + "PopupFaceBook"},
                {UIElementType.PopupHint, _popupsFolder + "PopupHint"},
                {UIElementType.PopupHintStar, _popupsFolder + "PopupHintStar"},
                {UIElementType.PopupAskEnergy, _popupsFolder + "PopupAskEnergy"},
                {UIElementType.PopupInviteFriend, _popupsFolder + "PopupInviteFriend"},
                {UIElementType.PopupSendEnergy, _popupsFolder + "PopupSendEnergy"},
                {UIElementType.PopupMessageInBox, _popupsFolder + "PopupMessageInBox"},
                {UIElementType.PopupBuyBoost, _popupsFolder + "PopupBuyBoost"},
                {UIElementType.PopupBostInfo, _popupsFolder + "PopupBostInfo"},
                {UIElementType.PopupUpdates, _popupsFolder + "PopupUpdates"},
                {UIElementType.PopupDailyBonus, _popupsFolder + "PopupDailyBonus"},
                {UIElementType.PopupLostDragonlings, _popupsFolder + "PopupLostDragonlings"},
                {UIElementType.PopupInfo, _popupsFolder + "PopupInfo"},
                {UIElementType.PopupLikeUs, _popupsFolder + "PopupLikeUs"},
                {UIElementType.PopupClaim, _popupsFolder + "FinishLevelPopups/PopupWin/ClaimYourPrize"},
                {UIElementType.PopupBeat, _popupsFolder + "FinishLevelPopups/PopupWin/PopupBeat"},
                {UIElementType.PopupPassed, _popupsFolder + "FinishLevelPopups/PopupWin/PopupPassed"},
                {UIElementType.PopupLoadingAssetsBundle, _popupsFolder + "PopupLoadingAssetsBundle"},
                {UIElementType.Loading, _popupsFolder + "PopupLoading"},
                {UIElementType.PopupNotifications, _popupsFolder + "PopupNotifications"},
                {UIElementType.PopupShareFaceBook, _popupsFolder + "PopupShareFaceBook"},
                {UIElementType.PopupBoostDescriptionBomb,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDiscriptionBomb"},
                {UIElementType.PopupBoostDescriptionArrow,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDiscriptionArrow"},
                {UIElementType.PopupBoostDescriptionPrism,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDiscriptionPrism"},
                {UIElementType.PopupBoostDescriptionClearDragon,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDescriptionClearDragon"},
                {UIElementType.PopupBoostDescriptionOpenPrison,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDescriptionOpenPrison"},
                {UIElementType.PopupBoostDescriptionFeedDragonling,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDescriptionFeedDragonling"},
                {UIElementType.PopupBoostDescriptionRain,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDescriptionClearRain"},
                {UIElementType.PopupBoostDescriptionFreeze,
                    _popupsFolder + _boostDescriptionPopups + "PopupBoostDescriptionClearFreeze"},
                {UIElementType.PopupMNectarReward, _popupsFolder + "PopupMNectarReward"},
                {UIElementType.DailyEventLevelRewardsPopup, _popupsFolder + "FinishLevelPopups/PopupWin/DailyEventLevelRewardsPopup"},
                {UIElementType.DailyEventCompletePopup, _popupsFolder + "PopupDailyEvent"},
                {UIElementType.DailyEventRewardsPopup, _popupsFolder + "FinishLevelPopups/PopupWin/DailyEventRewardsPopup"},
                {UIElementType.DailyEventTutorialPopup, _popupsFolder + "PopupDailyEventTutorial"},
                {UIElementType.PopupHiddenTreasureBuy, _popupsFolder + "PopupHiddenTreasureBuy"},
                {UIElementType.PopupHiddenTreasureCongratulations, _popupsFolder + "PopupHiddenTreasureCongratulations"},
                {UIElementType.PopupHiddenTreasureDescription, _popupsFolder + "PopupHiddenTreasureDescription"},
                {UIElementType.PopupResolution, _popupsFolder + "PopupResolution"},
                { UIElementType.PopupACSDebug, _popupsFolder + "PopupACSDebug" },
                { UIElementType.PopupAvatar, _popupsFolder + "PopupAvatar" },
                { UIElementType.PopupProfile, _popupsFolder + "PopupProfile" }
            };
    }
}
