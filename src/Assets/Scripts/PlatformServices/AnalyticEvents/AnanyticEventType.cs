/*
 * Lists analytics event kinds, from app lifecycle and purchases to level, pause-screen, store and
 * hidden-treasure events, with None as zero.
 */
namespace Assets.Scripts.PlatformServices.AnalyticEvents
{
    public enum AnanyticEventType
    {
        None,
        AppEvent,
        AppLaunchedEvent,
        AppInstalledEvent,
        AppClosedEvent,
        AppUninstalledEvent,
        AppPurchaseEvent,
        LevelAttemptedEvent,
        EnergyPurchaseEvent,
        CurrencyPurchaseEvent,
        FirstLoginEvent,
        FirstFBLoginEvent,
        AppPurchaseVerificationFailedEvent,
        BoostUsedEvent,
        AskedForEnergyEvent,
        EnergyReceivedEvent,
        EnergySentEvent,
        ExitSessionEvent,
        TutorialLevelAction,
        LevelInfoPresentedEvent,
        LevelPopupStartEvent,
        LevelPopupCloseEvent,
        TutorialEndEvent,
        BoostInfoPresentedEvent,
        WinScreenReplayEvent,
        ElementsMatchEvent,
        JewelCrazeEndEvent,
        PauseScreenPresentedEvent,
        PauseScreenReplayEvent,
        PauseScreenQuitEvent,
        PauseScreenSettingsEvent,
        PauseScreenPlayEvent,
        PauseScreenCloseEvent,
        SettingsClickEvent,
        FacebookClickEvent,
        PleaseReviewEvent,
        StoreOpenEvent,
        FailedScreenCloseEvent,
        FailedScreenReplayEvent,
        FBLoginEvent,
        BannerPresentedEvent,
        HiddenTreasureFoundEvent,
        HiddenTreasurePurchasedEvent,
        HiddenTreasureDescriptionOpenedEvent,
        LoadingGame,
        /// <summary>
        /// Members take implicit sequential values: None is 0 and LoadingGameAttempted, the last,
        /// is 45. Inserting a member mid-list renumbers every later one, so new kinds belong at the
        /// end if these numbers are ever stored or sent.
        /// </summary>
        LoadingGameAttempted
    }
}
