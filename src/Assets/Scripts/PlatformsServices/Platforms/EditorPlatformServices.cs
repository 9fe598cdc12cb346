/*
 * Implements the platform services with no device SDK behind them: analytics, tracking, banner and
 * session calls do nothing, and ad calls finish at once as if the viewer watched to the end.
 * ShowAdColonyVideoAd runs the started, finished and result handlers back to back, so muting,
 * restoring audio and granting energy all happen in one call. ShowVideoAd instead runs a coroutine
 * on the PlatformServices singleton that raises the opened, viewed and closed events with a
 * two-second pause. Ad pacing reads level counters inherited from AbstractPlatformServices, and
 * NeedShowFullScreenAd resets the attempt counter whenever it answers yes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Tutorials.LevelTutorials;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Infinario;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Assets.Scripts.PlatformsServices.Platforms
{
    /// <summary>
    /// Declares no fields of its own; the counters, saved audio flags and default banner height it
    /// reads are inherited from AbstractPlatformServices.
    /// </summary>
    public class EditorPlatformServices : AbstractPlatformServices
    {
        public EditorPlatformServices()
        {
        }

        /// <summary>
        /// Every Infinario logging override in this class has an empty body, so events logged here
        /// are dropped without error and need no setup.
        /// </summary>
        public override void InfinarioInitialize()
        {

        }

        public override void InfinarioUpdatePlayerInfo(FBUserDataRequestResult userData)
        {

        }

        public override void InfinarioLogHardPurchase(Purchase purchase, string place, InAppSuccessTransactionData transactionData)
        {

        }

        public override void InfinarioLogSoftPurchase(Purchase purchase, string place, int levelNumber, int? levelVersion)
        {

        }

        public override void InfinarioLogLevelEnd(LevelData levelData, LevelResult levelResult)
        {

        }

        public override void InfinarioLogJoinToFacebook(JoinToFbType joinPlace)
        {

        }

        public override void InfinarioLogBoostUsing(BoostType boostType)
        {

        }

        public override void InfinarioLogFriendInviting(string userId)
        {

        }

        public override void InfinarioLogAskForEnergy(string userId)
        {

        }

        public override void InfinarioLogEnergyReceiving(string friend)
        {

        }

        public override void InfinarioLogEnergySent(string friend)
        {

        }

        public override void InfinarioLogTutorialLevelAction(TutorialStepData stepData)
        {

        }

        public override void InfinarioLogPurchaseVerificationFail(string sku, string transactionId)
        {

        }

        public override void InfinarioLogLevelPresented(LevelData levelData, LevelStartType levelStartType)
        {

        }

        public override void InfinarioBoostDetailPresented(BoostType boostType, int levelNumber, string source)
        {

        }

        public override void InfinarioReviewPresented(int levelNumber)
        {

        }

        public override void InfinarioReviewSubmitted()
        {

        }

        public override void InfinarioVideoAdPresented()
        {

        }

        public override void InfinarioVideoAdClicked()
        {

        }

        public override void InfinarioVideoAdRewarded()
        {


        }

        public override void InfinarioFBConnectionPresented(int levelNumber, JoinToFbType joinToFbType)
        {

        }

        public override void InfinarioLogLevelStart(LevelData levelData, LevelStartType levelStartType)
        {

        }

        public override void InfinarioNotEnoughScreenPresented(NotEnoughType notEnoughType, LevelData levelData)
        {

        }

        public override void InfinarioLogBoostCreation(BoostType boostType)
        {

        }

        public override void InfinarioLogStorePresented(ShopTabType shopType, ShopOpenType shopOpenType)
        {

        }

        public override void InfinarioLogWinScreenRestart(int levelNumber)
        {

        }

        public override void InfinarioLogBannerPresented(AdType adType)
        {

        }

        public override void InfinarioLogElementsMatch(int levelNumber, int elementsCount, int specialElementsCount)
        {

        }

        public override void InfinarioLogJewelCrazeEnd(int levelNumber, int time)
        {

        }

        public override void InfinarioLogPauseScreenPresented(int levelNumber)
        {

        }

        public override void InfinarioLogPauseScreenRestart(int levelNumber)
        {

        }

        public override void InfinarioLogPauseScreenQuit(int levelNumber)
        {

        }

        public override void InfinarioLogPauseScreenSettings(int levelNumber)
        {

        }

        public override void InfinarioLogPauseScreenPlay(int levelNumber)
        {

        }

        public override void InfinarioLogPauseScreenClose(int levelNumber)
        {

        }

        public override void InfinarioLogSettingsClick(int levelNumber, string source)
        {

        }

        public override void InfinarioLogStoreOpen(int levelNumber)
        {

        }

        public override void InfinarioLogFailedScreenClose(LevelData levelData)
        {

        }

        public override void InfinarioLogFailedScreenReplay(LevelData levelData)
        {

        }

        public override void InfinarioLogLevelPopupStart(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {

        }

        public override void InfinarioLogLevelPopupClose(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {

        }

        public override void InfinarioLogAdsEnable()
        {

        }

        public override void InfinarioLogAdsDisable()
        {

        }

        public override void InfinarioLogDailyEventStart()
        {

        }

        public override void InfinarioLogDailyEventEnd(Server.DailyEvent.DailyEvent dailyEvent, List<UserReward> rewards)
        {

        }

        public override void InfinarioLogHiddenTreasureFoundEvent()
        {

        }

        public override void InfinarioLogHiddenTreasurePurchasedEvent(HiddenTreasureKeyType keyType, float timeLeft)
        {

        }
        public override void InfinarioLogHiddenTreasureDescriptionOpenedEvent()
        {

        }

        public override void InfinarioLogLoadingGameAttemptedEvent(string userId, double duration, DateTime timeStamp, bool success, string error)
        {

        }

        /// <summary>
        /// MobileAppTracker, Flurry, AppsFlyer and AdColony setup are empty as well, so none of
        /// these calls needs an SDK present.
        /// </summary>
        public override void MobileAppTrackerInitialize()
        {

        }

        public override void StartFlurrySession()
        {

        }

        public override void EndFlurrySession()
        {

        }

        public override void FlurryLogEvent(string eventName, Dictionary<string, string> paramsDictionary)
        {

        }

        public override void FlurryLogEvent(string eventName)
        {

        }

        /// <summary>
        /// Banner calls do nothing, and the banner width and position getters below read back as 0.
        /// </summary>
        public override void InitAd()
        {

        }

        public override void HideAd()
        {

        }

        public override void ShowAd()
        {

        }

        public override void SubscribeToBannerChanged(Action action)
        {

        }

        public override void UnsubscribeFromBannerChanged(Action action)
        {

        }

        public override void SetBannerPositionX(int x)
        {

        }

        public override void SetBannerPositionY(int y)
        {

        }

        public override int GetBannerPositionX()
        {
            return 0;
        }

        public override int GetBannerPositionY()
        {
            return 0;
        }

        public override void UpdateBannerPosition()
        {

        }

        /// <summary>
        /// Only simulates the show: it logs and registers with PopupsAutoShowHelper so that
        /// helper's record of fullscreen ads stays in step. Because NeedShowFullScreenAd resets the
        /// attempt counter when it returns true, this call consumes the pending show.
        /// </summary>
        public override void ShowFullscreenAd()
        {
            if (NeedShowFullScreenAd())
            {
                DebugLogger.Log("ShowFullscreenAd");
                PopupsAutoShowHelper.Instance.RegisterFullScreenAdsShow();
            }
        }

        public override void HideFullscreenAd()
        {

        }

        /// <summary>
        /// Not a pure query, since a true answer also resets the attempt counter. Example:
        /// MaxOpenedLevel 7 gives 8, so with 3 attempts counted the result is true and the counter
        /// resets, and an immediate second call returns false; MaxOpenedLevel 6 gives 7, which is
        /// not above 7, so the result is false however many attempts were counted.
        /// </summary>
        public override bool NeedShowFullScreenAd()
        {
            int maxOpenedLevel = LevelsStorage.Instance.MaxOpenedLevel + 1;
            if (maxOpenedLevel > 7 && _levelAttemptCounter >= 3)
            {
                ResetLevelAttemptCounter();
                return true;
            }
            return false;
        }

        public override bool AdIsInit()
        {
            return true;
        }

        public override int GetBannerWidth()
        {
            return 0;
        }

        /// <summary>
        /// Returns the inherited default height rather than 0, unlike the width and position
        /// getters.
        /// </summary>
        public override int GetBannerHeight()
        {
            return _defaultAdBannerHeight;
        }

        public override void AppsFlyerStart()
        {
        }

        public override void AppsFlyerTrackEvent(string eventName, string value)
        {
        }

        public override void InitAdColony()
        {
        }

        /// <summary>
        /// Saves the current music and sound flags into inherited fields, then mutes both;
        /// OnAdColonyVideoFinished puts the saved flags back. The two must run in pairs: a second
        /// call here before Finished would overwrite the saved flags with false and leave audio off
        /// after the restore.
        /// </summary>
        public override void OnAdColonyVideoStarted()
        {
            _lastMusicState = AppSettings.Instance.IsMusicOn;
            _lastSoundsState = AppSettings.Instance.IsSoundsOn;
            AppSettings.Instance.IsMusicOn = false;
            AppSettings.Instance.IsSoundsOn = false;
        }

        public override void OnAdColonyVideoFinished(bool shown)
        {
            AppSettings.Instance.IsMusicOn = _lastMusicState;
            AppSettings.Instance.IsSoundsOn = _lastSoundsState;
        }

        /// <summary>
        /// Only a successful result has any effect: it restores the given amount of energy, saves
        /// user storage so the grant persists, switches the video-ad popup to its reward view with
        /// buttons enabled, and logs the reward. A false result returns without changes.
        /// </summary>
        public override void OnAdColonyResult(bool success, string name, int amount)
        {
            if (success)
            {
                UserStorage.Instance.RestoreEnergy(amount, false);
                UserStorage.Instance.Save();

                PopupVideoAd popupVideoAd = UIManager.Instance.GetUiElement<PopupVideoAd>();
                popupVideoAd.SetPopupType(VideoAdPopupType.Reward);
                popupVideoAd.BlockButtons(false);

                PlatformServices.PlatformServices.Instance.LogVideoAdRewarded();
            }
        }

        public override void OnAdColonyAvailabilityChange(bool available, string zone_id)
        {
        }

        /// <summary>
        /// Always true here, so rewarded AdColony video is offered on every check.
        /// </summary>
        public override bool AdColonyV4VCAvailable()
        {
            return true;
        }

        /// <summary>
        /// Runs the whole sequence synchronously in the order a real video would: mute, restore,
        /// then reward, with an empty name and the amount from GetAdColonyRewardAmount, which is 2
        /// here.
        /// </summary>
        public override void ShowAdColonyVideoAd()
        {
            OnAdColonyVideoStarted();
            OnAdColonyVideoFinished(true);
            OnAdColonyResult(true, String.Empty, GetAdColonyRewardAmount());
        }

        /// <summary>
        /// True once at least four level completions are counted; unlike NeedShowFullScreenAd it
        /// resets nothing, so it stays true until the counter changes elsewhere.
        /// </summary>
        public override bool NeedShowAdColonyVideoAd()
        {
            return _levelCompleteCounter >= 4;
        }

        public override int GetAdColonyRewardAmount()
        {
            return 2;
        }

        public override void ShowMoreApps()
        {

        }

        public override string GetPlatformName()
        {
            return "editor";
        }

		/// <summary>
		/// Reports MNectar as available but never loaded, so callers gating on IsMNectarAdLoaded
		/// will not show it.
		/// </summary>
		public override bool MNectarAvailableForPlatform()
		{
			return true;
		}

		public override bool IsMNectarAdLoaded()
		{
			return false;
		}

		/// <summary>
		/// Fires the interaction and close callbacks immediately with empty strings, as if the user
		/// tapped the ad and then closed it.
		/// </summary>
		public override void ShowMNectarAd()
		{
			OnMNectarUserInteractedWithAd(string.Empty, string.Empty, string.Empty);
			OnMNectarAdClosed(string.Empty);
		}

		public override bool IsVideoAdAvailable()
        {
            return true;
        }

        /// <summary>
        /// The coroutine runs on the PlatformServices singleton, so it stops if that object is
        /// destroyed or its GameObject deactivated mid-wait.
        /// </summary>
        public override void ShowVideoAd()
        {
            PlatformServices.PlatformServices.Instance.StartCoroutine(OnVideoShownActions());
        }

        /// <summary>
        /// Raises opened, then waits two seconds of scaled time before reporting a completed view
        /// worth 5 and closing. When Time.timeScale is 0 the wait is skipped, because
        /// WaitForSeconds counts scaled time and would never finish while paused.
        /// </summary>
        public IEnumerator OnVideoShownActions()
        {
            OnVideoAdOpenedEvent();

            if (Time.timeScale != 0)
                yield return new WaitForSeconds(2.0f);

            OnVideoAdViewedResultEvent(true, 5);
            OnVideoAdClosedEvent();

            // Ends the coroutine one frame after the closed event.
            yield return null;
        }
    }
}
