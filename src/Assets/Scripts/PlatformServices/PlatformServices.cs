/*
 * Routes the game's ads, analytics and tracking calls to one platform handler created in the
 * constructor, so callers go through the singleton instance and never reach the handler
 * themselves. Most members forward straight to the handler. The banner methods add gating by
 * no-ads flags, ads state and player progress. The Log methods gather context from LevelsStorage,
 * UserStorage, GameManager, UIManager and NavigationService, then send an event to the MD logger
 * and usually a second one to Infinario, AppsFlyer or MobileAppTracker. Shared state is small: the
 * handler, three analytics context values that Register methods store for later Log calls, and a
 * pending late-initialization callback that Update releases after the first click or tap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Achievements;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.InApps;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.PlatformServices.AnalyticEvents;
using Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents;
using Assets.Scripts.PlatformsServices.Platforms;
using Assets.Scripts.PubNative;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.LevelTutorials;
using MATSDK;
using UnityEngine;

namespace Assets.Scripts.PlatformServices
{
	/// <summary>
	/// This class is an abstraction layer for platform-specific services, that differ depending on the platform (e.g. Android, iOS).
	/// </summary>
	public class PlatformServices : UnitySingleton<PlatformServices>
	{
		/// <summary>
		/// Raised when the handler reports that its more-apps view opened; the constructor
		/// subscribes OnMoreAppsOpened to the handler, and that method re-raises the report here.
		/// </summary>
		public event Action MoreAppsOpened;
		public event Action MoreAppsClosed;

		#region AbstractPlatformServices

		/// <summary>
		/// The single backend for every forwarded call. The constructor assigns it and nothing
		/// reassigns it, so every member assumes it is set.
		/// </summary>
		private AbstractPlatformServices _handler;

		/// <summary>
		/// The null check avoids invoking an event with no subscribers, which would throw a
		/// NullReferenceException.
		/// </summary>
		protected virtual void OnMoreAppsOpened()
		{
			if (MoreAppsOpened != null)
				MoreAppsOpened ();
		}

		protected virtual void OnMoreAppsClosed()
		{
			if (MoreAppsClosed != null)
				MoreAppsClosed ();
		}

		/// <summary>
		/// Creates the handler and wires its four callbacks to this instance. The ads-state and
		/// init callbacks drive banner visibility, and the more-apps callbacks are re-raised as
		/// this class's events.
		/// </summary>
		protected PlatformServices()
		{
			_handler = new GooglePlayPlatformServices();
			if (_handler == null)
			{
				_handler = new EditorPlatformServices();
			}

			_handler.AdInitComplete += AdInitComplete;
			_handler.AdsStateUpdated += AdsStateUpdated;

			_handler.MoreAppsOpened += OnMoreAppsOpened;
			_handler.MoreAppsClosed += OnMoreAppsClosed;
		}

		#region Flurry

		/// <summary>
		/// The handler owns these values and this class keeps no copy; LogLevelAttemptedEvent
		/// passes each attempt to the handler through UpdateLastPlayedLevel.
		/// </summary>
		public int LastLevelFailsCount
		{
			get
			{
				return _handler.LastLevelFailsCount;
			}
		}

		public int LastPlayedLevel
		{
			get
			{
				return _handler.LastPlayedLevel;
			}
		}

		/// <summary>
		/// The counters live only in the handler, so an increase or reset here is seen by every
		/// reader of the handler.
		/// </summary>
		public void IncreaseLevelCompleteCounter()
		{
			_handler.IncreaseLevelCompleteCounter();
		}

		public void ResetLevelCompleteCounter()
		{
			_handler.ResetLevelCompleteCounter();
		}

		public void IncreaseLevelAttemptCounter()
		{
			_handler.IncreaseLevelAttemptCounter();
		}

		public void ResetLevelAttemptCounter()
		{
			_handler.ResetLevelAttemptCounter();
		}

		public void StartFlurrySession()
		{
			_handler.StartFlurrySession();
		}

		public void EndFlurrySession()
		{
			_handler.EndFlurrySession();
		}

		public void FlurryLogEvent(string eventName, Dictionary<string, string> paramsDictionary)
		{
		}

		public void FlurryLogEvent(string eventName)
		{
		}

		#endregion

		#region Ads

		/// <summary>
		/// Each call adds ShowAd to LevelsStorage.Updated again, and multicast delegates keep
		/// duplicates. Two subscribes without an unsubscribe make ShowAd run twice per update, and
		/// each unsubscribe removes one copy.
		/// </summary>
		public void SubscribeToLevelsUpdate()
		{
			LevelsStorage.Instance.Updated += ShowAd;
		}

		public void UnsubscribeFromLevelsUpdate()
		{
			LevelsStorage.Instance.Updated -= ShowAd;
		}

		/// <summary>
		/// The handler is initialized before its ads state is checked. The level subscription comes
		/// last, so storage updates only reach ShowAd after both handler calls have run.
		/// </summary>
		public void InitAd()
		{
			_handler.InitAd();
			_handler.CheckAdsState();
			SubscribeToLevelsUpdate();
		}

		/// <summary>
		/// Handler callback for ads-state changes. Disabled hides the banner at once and logs it.
		/// Enabled logs it and calls ShowAd only when the current scene is not Game. Any other
		/// state changes nothing in the switch. UserStorage is notified in every case, including
		/// states the switch does not handle.
		/// </summary>
		private void AdsStateUpdated()
		{
			switch (_handler.AdsState)
			{
				case AdsState.Disabled:
					DebugLogger.LogWarning("Ads disabled");
					HideAd();
					LogAdsDisable();
					break;
				case AdsState.Enabled:
					DebugLogger.LogWarning("Ads Enabled");
					if (NavigationService.CurrentSceneType != SceneType.Game)
						ShowAd();
					LogAdsEnable();


					break;
			}

			UserStorage.Instance.OnBannerAdsStateChanged();
		}


		public void HideAd()
		{
			_handler.HideAd();
		}

		/// <summary>
		/// When the state is not Enabled, the handler re-checks it first. The banner is shown only
		/// if neither the All nor the Banner no-ads flag is set and NeedShowAdDependingOnLevel
		/// passes. The presented event is logged only when the handler is actually asked to show.
		/// </summary>
		public void ShowAd()
		{
			if (_handler.AdsState != AdsState.Enabled)
				_handler.CheckAdsState();

			if (!_handler.GetNoAds(AdType.All) && !_handler.GetNoAds(AdType.Banner) && NeedShowAdDependingOnLevel())
			{
				Debug.Log("SHOW_AD");
				_handler.ShowAd();
				LogBannerPresented(AdType.Banner);
			}
		}

		/// <summary>
		/// Highest one-based level at which banners stay hidden; NeedShowAdDependingOnLevel
		/// compares against it.
		/// </summary>
		private int _lastLevelWithoutBannerAd = 6;

		/// <summary>
		/// Gates the banner by progress. A Disabled state always returns false. Otherwise the
		/// one-based next level, MaxOpenedLevel + 1, must exceed 6: MaxOpenedLevel 5 gives 6, so
		/// false, and MaxOpenedLevel 6 gives 7, so true.
		/// </summary>
		public bool NeedShowAdDependingOnLevel()
		{
			if (_handler.AdsState == AdsState.Disabled)
				return false;

			int level = LevelsStorage.Instance.MaxOpenedLevel + 1;

			if (level > _lastLevelWithoutBannerAd)
				return true;

			return false;
		}

		/// <summary>
		/// Init callback from the handler. If the parsed Android major version is 5 or more, it
		/// returns without touching the banner. Below that, it shows or hides the banner using the
		/// same flag and level checks as ShowAd, but without a state re-check or a presented event.
		/// GetAndroidTopVersion runs first, so a parse failure there stops this callback.
		/// </summary>
		private void AdInitComplete(bool obj)
		{
			if (GetAndroidTopVersion() >= 5)
				return;

			if(!_handler.GetNoAds(AdType.All) && !_handler.GetNoAds(AdType.Banner) && NeedShowAdDependingOnLevel())
			{
				_handler.ShowAd();
			}
			else
			{
				_handler.HideAd();
			}
		}

		/// <summary>
		/// The interstitial only checks the All and FullScreen flags. Unlike the banner, it has no
		/// level or ads-state gate.
		/// </summary>
		public void ShowFullscreenAd()
		{
			if(!_handler.GetNoAds(AdType.All) && !_handler.GetNoAds(AdType.FullScreen))
			{
				_handler.ShowFullscreenAd();
			}
		}

		public void HideFullscreenAd()
		{
			_handler.HideFullscreenAd();
		}

		public bool AdIsInit()
		{
			return _handler.AdIsInit();
		}

		/// <summary>
		/// The handler stores the flags per AdType. ShowAd, ShowFullscreenAd and AdInitComplete
		/// read them back through GetNoAds, and the All flag blocks both ad kinds.
		/// </summary>
		public void SetNoAds(AdType type, int val)
		{
			_handler.SetNoAds(type, val);
		}

		public bool GetNoAds(AdType type)
		{
			return _handler.GetNoAds(type);
		}

		public int GetBannerWidth()
		{
			return _handler.GetBannerWidth();
		}

		public int GetBannerHeight()
		{
			return _handler.GetBannerHeight();
		}

		public void SubscribeToBannerChanged(Action action)
		{
			_handler.SubscribeToBannerChanged(action);
		}

		public void UnsubscribeFromBannerChanged(Action action)
		{
			_handler.UnsubscribeFromBannerChanged(action);
		}

		public void SetBannerPositionX(int x)
		{
			_handler.SetBannerPositionX(x);
		}

		public void SetBannerPositionY(int y)
		{
			_handler.SetBannerPositionY(y);
		}

		public int GetBannerPositionX()
		{
			return _handler.GetBannerPositionX();
		}

		public int GetBannerPositionY()
		{
			return _handler.GetBannerPositionY();
		}

		public void UpdateBannerPosition()
		{
			_handler.UpdateBannerPosition();
		}
		#endregion

		#region Tracking services

		public void AppsFlyerStart()
		{
			_handler.AppsFlyerStart();
		}
			
		public void AppsFlyerTrackEvent(string eventName, string value)
		{
			_handler.AppsFlyerTrackEvent(eventName, value);
		}

		public void MDInitialize()
		{
			_handler.MDInitialize();
		}

		public void MDLogEvent(AppEvent appEvent)
		{
			_handler.MDLogEvent(appEvent);
		}

		public void InfinarioInitialize()
		{
			_handler.InfinarioInitialize();
		}

		/// <summary>
		/// Sends the Facebook profile result to Infinario only; no MD event is built here.
		/// </summary>
		public void UpdatePlayerInfo(FBUserDataRequestResult userData)
		{
			_handler.InfinarioUpdatePlayerInfo(userData);
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Context stored by the Register methods. LogJoinToFacebook, LogFBConnectionPresented,
		/// LogLevelPresentedEvent, LogLevelStart and LogStorePresented read it later. Until a
		/// Register call runs, each field holds its enum's default value, and each value stays
		/// until the next Register call overwrites it.
		/// </summary>
		private JoinToFbType _joinToFbType;
		private LevelStartType _levelStartType;
		private ShopOpenType _shopOpenType;

		public void RegisterJoinToFacebookType(JoinToFbType connectionType)
		{
			_joinToFbType = connectionType;
		}

		public void RegisterLevelStartType(LevelStartType levelStartType)
		{
			_levelStartType = levelStartType;
		}

		public void RegisterShopOpenType(ShopOpenType shopOpenType)
		{
			_shopOpenType = shopOpenType;
		}

		/// <summary>
		/// Sends one event twice: as an MD custom event, and as a MobileAppTracker event named by
		/// the event type's enum name.
		/// </summary>
		public void LogAppLaunchedEvent()
		{
			CustomEvent customEvent = new CustomEvent(AnanyticEventType.AppLaunchedEvent);
			_handler.MDLogEvent(customEvent);

			string eventName = customEvent.Type.ToString();
			_handler.MobileAppTrackerLogEvent(eventName);
		}

		/// <summary>
		/// Same as LogAppLaunchedEvent, but for the closed type. OnApplicationPause calls it each
		/// time the app is paused.
		/// </summary>
		public void LogAppCloseEvent()
		{
			CustomEvent customEvent = new CustomEvent(AnanyticEventType.AppClosedEvent);
			_handler.MDLogEvent(customEvent);

			string eventName = customEvent.Type.ToString();
			_handler.MobileAppTrackerLogEvent(eventName);
		}

		/// <summary>
		/// A null or empty transaction id becomes string.Empty before the event is built. AppsFlyer
		/// gets the price through float.ToString(), which formats with the current culture's
		/// decimal separator.
		/// </summary>
		public void LogPurchaseEvent(string productId, string purchasePlace, float price, string transaction_id)
		{
			string transactionId = string.Empty;
			if(!string.IsNullOrEmpty(transaction_id)) {
				transactionId = transaction_id;
			}
			AppPurchaseEvent purchaseEvent = new AppPurchaseEvent(productId, purchasePlace, price, transactionId);
			_handler.MDLogEvent(purchaseEvent);

			string eventName = purchaseEvent.Type.ToString();
			_handler.AppsFlyerTrackEvent(eventName, price.ToString());
		}

		/// <summary>
		/// The AppsFlyer value joins the two ids with an underscore, so sku A and transaction 7
		/// give A_7. Infinario receives the two ids separately.
		/// </summary>
		public void LogVerificationFailedEvent(string sku, string transaction_id)
		{
			AppPurchaseVerificationFailedEvent verificationFailedEvent = new AppPurchaseVerificationFailedEvent(sku, transaction_id);
			_handler.MDLogEvent(verificationFailedEvent);

			string appFlyerParams = string.Format("{0}_{1}", sku, transaction_id);
			string eventName = verificationFailedEvent.Type.ToString();
			_handler.AppsFlyerTrackEvent(eventName, appFlyerParams);

			_handler.InfinarioLogPurchaseVerificationFail(sku, transaction_id);
		}

		/// <summary>
		/// Logs soft-currency purchases. RefillEnergy becomes an energy purchase event; every other
		/// type becomes a currency purchase event. level is the one-based next level. currentLevel
		/// equals level outside a level; inside the Game scene it is the running level plus one.
		/// </summary>
		public void LogPurchaseEvent(Purchase purchase)
		{
			AnanyticEventType eventType = AnanyticEventType.CurrencyPurchaseEvent;
			if (purchase.Type == PurchaseType.RefillEnergy)
				eventType = AnanyticEventType.EnergyPurchaseEvent;
			string purchaseType = purchase.Type.ToString();
			int level = LevelsStorage.Instance.MaxOpenedLevel + 1;
			int maxOpenedLevel = level;
			int currentLevel = maxOpenedLevel;
			if (NavigationService.CurrentSceneType == SceneType.Game)
				currentLevel = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			CurrencyPurchaseEvent purchaseEvent = new CurrencyPurchaseEvent(eventType, purchaseType, level, currentLevel, energy, gems);
			_handler.MDLogEvent(purchaseEvent);

			// The screen type is the top popup's type, or the scene name when no popup is open.
			// Boost purchases override this with the PopupLoadOut type if that element exists, and
			// otherwise fall back to the scene name.
			string screenType = string.Empty;
			PopupBase popup = UIManager.Instance.GetTopPopup();
			if (popup != null)
				screenType = popup.Type.ToString();
			else
				screenType = NavigationService.CurrentSceneType.ToString();

			if(BoostsHelper.IsBoostPurchase(purchase))
			{
				var sl = UIManager.Instance.GetUiElement<PopupLoadOut>();
				if (sl != null)
					screenType = sl.Type.ToString();
				else
					screenType = NavigationService.CurrentSceneType.ToString();
			}

			// A value is set only inside a level, and it is the level's LevelVersion rather than
			// its number; elsewhere Infinario receives null.
			int? levelNumber = null;
			if (NavigationService.CurrentSceneType == SceneType.Game) {
				levelNumber = GameManager <BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
			}
			// currentLevel - 1 turns the one-based value back into a zero-based one for Infinario.
			// Outside a level with MaxOpenedLevel 9, the MD event gets 10 and Infinario gets 9.
			_handler.InfinarioLogSoftPurchase(purchase, screenType, currentLevel-1, levelNumber);
		}

		/// <summary>
		/// The user id is sent twice: inside the MD event and as the AppsFlyer event value. The MD
		/// event also carries the one-based next level.
		/// </summary>
		public void LogFirstLoginEvent(string userId)
		{
			int maxOpenedLevel = LevelsStorage.Instance.MaxOpenedLevel + 1;
			FirstLoginEvent firstLoginEvent = new FirstLoginEvent(userId, maxOpenedLevel);
			_handler.MDLogEvent(firstLoginEvent);

			_handler.AppsFlyerTrackEvent(AnanyticEventType.FirstLoginEvent.ToString(), userId);
		}

		/// <summary>
		/// Builds a per-level AppsFlyer event name, so level 15 becomes 15_level_complete with the
		/// value Complete.
		/// </summary>
		public void LogLevelCompleteEvent(int number)
		{
			string eventTemplate = "{0}_level_complete";
			
			string eventName = string.Format (eventTemplate, number);

			_handler.AppsFlyerTrackEvent (eventName, "Complete");
		}

		/// <summary>
		/// Updates the handler's last-played record before anything is logged. Convert.ToInt32
		/// turns a win into 1 and a loss into 0, and the level is sent one-based.
		/// </summary>
		public void LogLevelAttemptedEvent(LevelData levelData, LevelResult levelResult)
		{
			_handler.UpdateLastPlayedLevel(levelData, levelResult);
			int gems = UserStorage.Instance.Gems.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			int energy = UserStorage.Instance.Energy.TotalValue;
			int levelNumber = levelData.LevelNumber + 1;
			int result = Convert.ToInt32(levelResult.IsWin);
			int boostsUsed = levelResult.BoostsUsed;
			int movesLeft = levelResult.MovesLeft;
			int movesBought = levelResult.MovesBought;
			LevelAttemptedEvent levelAttemptedEvent = new LevelAttemptedEvent(gems, xCoins, energy,
				levelNumber, result, boostsUsed, movesLeft, movesBought);
			_handler.MDLogEvent(levelAttemptedEvent);

			// Only wins reach MobileAppTracker. Among wins, only one-based levels 1, 3, 15, 30 and
			// 80 also get an AppsFlyer completion event.
			if(levelResult.IsWin)
			{
				_handler.MobileAppTrackerLogLevelAchievedEvent(levelNumber, levelResult.Score);
				if(levelNumber == 1 || levelNumber == 3 || levelNumber == 15 || levelNumber == 30 || levelNumber == 80)
					LogLevelCompleteEvent(levelNumber);
			}

			// Every attempt sends the Infinario level end here. LogLevelEndEvent makes the same
			// handler call, so calling both for one attempt reports it twice.
			_handler.InfinarioLogLevelEnd(levelData, levelResult);
		}

		public void LogBoostUsingEvent(BoostType boostType)
		{
			_handler.InfinarioLogBoostUsing(boostType);
		}

		/// <summary>
		/// friend defaults to null and is passed unchanged to both trackers, so a call without a
		/// name sends null to each.
		/// </summary>
		public void LogFriendInviting(string friend = null)
		{
			_handler.InfinarioLogFriendInviting(friend);
			_handler.MobileAppTrackerLogInviteEvent(friend);
		}

		public void LogAskForEnergy(string friend)
		{
			_handler.InfinarioLogAskForEnergy(friend);
		}

		public void LogEnergyReceiving(string friend)
		{
			_handler.InfinarioLogEnergyReceiving(friend);
		}

		public void LogEnergySent(string friend)
		{
			_handler.InfinarioLogEnergySent(friend);
		}

		/// <summary>
		/// Uses the join type stored by RegisterJoinToFacebookType. The level is the zero-based
		/// MaxOpenedLevel outside a level and the running level inside one, sent plus one.
		/// maxOpenedLevel is MaxOpenedLevel + 1 in every scene, so the two differ while replaying a
		/// lower level. ServerTools must already hold a user, because its Id is read.
		/// </summary>
		public void LogJoinToFacebook()
		{
			_handler.InfinarioLogJoinToFacebook(_joinToFbType);
			int level = LevelsStorage.Instance.MaxOpenedLevel;
			if (NavigationService.CurrentSceneType == SceneType.Game)
				level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;

			string userId = ServerTools.Instance.User.Id;
			int maxOpenedLevel = LevelsStorage.Instance.MaxOpenedLevel + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			FBLoginEvent loginEvent = new FBLoginEvent(level + 1, userId, maxOpenedLevel, energy, xCoins, gems);
			_handler.MDLogEvent(loginEvent);

			_handler.MobileAppTrackerLogLoginEvent();
		}

		/// <summary>
		/// The tutorial step goes out as stored and only the level is shifted to one-based for the
		/// MD event. Infinario receives the whole step data.
		/// </summary>
		public void LogTutorialLevelAction(TutorialStepData stepData)
		{
			int levelNumber = stepData.LevelNumber + 1;
			int step = stepData.Step;
			TutorialEndEvent endEvent = new TutorialEndEvent(levelNumber, step);
			_handler.MDLogEvent(endEvent);

			_handler.InfinarioLogTutorialLevelAction(stepData);
		}

		public void LogLevelEndEvent(LevelData levelData, LevelResult levelResult)
		{
			_handler.InfinarioLogLevelEnd(levelData, levelResult);
		}

		/// <summary>
		/// startMethod is the lower-cased name of the stored LevelStartType; Infinario receives the
		/// same value as the enum itself.
		/// </summary>
		public void LogLevelPresentedEvent(LevelData levelData)
		{
			int levelNumber = levelData.LevelNumber + 1;
			string startMethod = _levelStartType.ToString().ToLower();
			int energy = UserStorage.Instance.Energy.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			LevelInfoPresentedEvent presentedEvent = new LevelInfoPresentedEvent(levelNumber, startMethod, energy, gems, xCoins);
			_handler.MDLogEvent(presentedEvent);

			_handler.InfinarioLogLevelPresented(levelData, _levelStartType);
		}

		/// <summary>
		/// Only the keys of boughtBoosts, the boost types, reach the MD event, while Infinario gets
		/// the dictionary with its counts. A null dictionary throws when Keys is read.
		/// </summary>
		public void LogLevelPresentedStartClick(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
		{
			int levelNumber = levelData.LevelNumber + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			List<BoostType> activatedBoosts = boughtBoosts.Keys.ToList();
			LevelPopupStartEvent startEvent = new LevelPopupStartEvent(levelNumber, energy, xCoins, gems, activatedBoosts);
			_handler.MDLogEvent(startEvent);

			_handler.InfinarioLogLevelPopupStart(levelData, boughtBoosts);

		}

		/// <summary>
		/// Same payload as the start click, sent as close events.
		/// </summary>
		public void LogLevelPresentedCloseClick(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
		{
			int levelNumber = levelData.LevelNumber + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			List<BoostType> activatedBoosts = boughtBoosts.Keys.ToList();
			LevelPopupCloseEvent closeEvent = new LevelPopupCloseEvent(levelNumber, energy, xCoins, gems, activatedBoosts);
			_handler.MDLogEvent(closeEvent);

			_handler.InfinarioLogLevelPopupClose(levelData, boughtBoosts);
		}

		/// <summary>
		/// levelNumber is zero-based here. The MD event adds one; Infinario receives it as passed.
		/// </summary>
		public void LogWinScreenRestartClick(int levelNumber)
		{
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			WinScreenReplayEvent replayEvent = new WinScreenReplayEvent(levelNumber + 1, xCoins, gems);
			_handler.MDLogEvent(replayEvent);

			_handler.InfinarioLogWinScreenRestart(levelNumber);
		}

		/// <summary>
		/// Tracks matches only in zero-based levels 0 to 2 and returns before counting from level 3
		/// on. powerupsCount is how many tracked objects are in the PowerUps group. A match of 5
		/// objects with 1 power-up on level 0 logs 1, 5 and 1 to MD and 0, 5 and 1 to Infinario.
		/// </summary>
		public void LogElementsMatch(List<BaseGameObject> trackedObjects)
		{
			int levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			if (levelNumber >= 3)
				return;

			int powerupsCount = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.PowerUps).Count;

			ElementsMatchEvent matchEvent = new ElementsMatchEvent(levelNumber + 1, trackedObjects.Count, powerupsCount);
			_handler.MDLogEvent(matchEvent);

			_handler.InfinarioLogElementsMatch(levelNumber, trackedObjects.Count, powerupsCount);
		}

		/// <summary>
		/// Level and screen come from PopupLoadOut when that element exists, otherwise from the
		/// running level and the scene. Both events receive the same level value, without the
		/// plus-one shift most other methods apply for MD.
		/// </summary>
		public void LogBoostDetailPresentedEvent(BoostType boostType)
		{
			PopupLoadOut loadOutPopup = UIManager.Instance.GetUiElement<PopupLoadOut>();
			string screenType = string.Empty;
			int level = 0;
			if (loadOutPopup != null)
			{
				level = loadOutPopup.LevelNumber;
				screenType = loadOutPopup.Type.ToString();
			}
			else
			{
				level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
				screenType = NavigationService.CurrentSceneType.ToString();
			}
			_handler.InfinarioBoostDetailPresented(boostType, level, screenType);

			string type = boostType.ToString();
			int energy = UserStorage.Instance.Energy.TotalValue;
			int gems = UserStorage.Instance.Gems.TotalValue;
			int xCoins = UserStorage.Instance.XCoins.TotalValue;
			BoostInfoPresentedEvent infoPresentedEvent = new BoostInfoPresentedEvent(level, type, screenType, energy, gems, xCoins);
			_handler.MDLogEvent(infoPresentedEvent);
		}

		/// <summary>
		/// Both events use MaxOpenedLevel in any scene: raw for Infinario and plus one for MD.
		/// </summary>
		public void LogReviewPresented()
		{
			_handler.InfinarioReviewPresented(LevelsStorage.Instance.MaxOpenedLevel);

			int level = LevelsStorage.Instance.MaxOpenedLevel;
			PleaseReviewEvent reviewEvent = new PleaseReviewEvent(level + 1);
			_handler.MDLogEvent(reviewEvent);
		}

		public void LogReviewSubmitted()
		{
			_handler.InfinarioReviewSubmitted();
			_handler.MobileAppTrackerLogRatedEvent();
		}

		public void LogVideoAdPresented()
		{
			_handler.InfinarioVideoAdPresented();
		}

		public void LogVideoAdClicked()
		{
			_handler.InfinarioVideoAdClicked();
		}

		public void LogVideoAdRewarded()
		{
			_handler.InfinarioVideoAdRewarded();
		}

		/// <summary>
		/// Uses the same level rule as LogJoinToFacebook. The stored join type goes to Infinario as
		/// an enum and to MD as its name.
		/// </summary>
		public void LogFBConnectionPresented()
		{
			int level = LevelsStorage.Instance.MaxOpenedLevel;
			if (NavigationService.CurrentSceneType == SceneType.Game)
				level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			_handler.InfinarioFBConnectionPresented(level, _joinToFbType);

			string buttonType = _joinToFbType.ToString();
			FacebookClickEvent clickEvent = new FacebookClickEvent(level + 1, buttonType);
			_handler.MDLogEvent(clickEvent);
		}

		public void LogLevelStart(LevelData levelData)
		{
			_handler.InfinarioLogLevelStart(levelData, _levelStartType);
		}

		/// <summary>
		/// Resolves level data in this order: the running level in the Game scene, then the data
		/// held by PopupLoadOut, then the passed levelNumber, then MaxOpenedLevel. levelNumber is
		/// only consulted when neither of the first two applies, and that case loads the level
		/// through LevelLoader.
		/// </summary>
		public void LogNotEnoughScreenPresented(NotEnoughType notEnoughType, int? levelNumber = null)
		{
			LevelData levelData= null;
			if(NavigationService.CurrentSceneType == SceneType.Game)
				levelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;
			else
			{
				var loadOutPopup = UIManager.Instance.GetUiElement<PopupLoadOut>();
				if (loadOutPopup != null)
					levelData = loadOutPopup.LevelData;
				else
				{
					if(!levelNumber.HasValue)
						levelNumber = LevelsStorage.Instance.MaxOpenedLevel;
					levelData = LevelLoader.LoadLevel(levelNumber.Value);
				}
			}
			_handler.InfinarioNotEnoughScreenPresented(notEnoughType, levelData);
		}

		/// <summary>
		/// Logs hard-currency purchases. An Unknown type is resolved from the product id by
		/// InAppsManager. If PurchaseStorage returns no purchase for the type, only debug lines are
		/// written.
		/// </summary>
		public void LogHardPurchase(string productId, PurchaseType purchaseType, string purchasePlace, InAppSuccessTransactionData transactionData)
		{
			DebugLogger.Log("LogHardPurchase1");
			if (purchaseType == PurchaseType.Unknown)
				purchaseType = InAppsManager.instance.GetPurchaseTypeById(productId);
			Purchase purchase = PurchaseStorage.Instance.GetPurchase(purchaseType);
			if (purchase != null)
			{
				DebugLogger.Log("purchase != null");
				_handler.InfinarioLogHardPurchase(purchase, purchasePlace, transactionData);
				DebugLogger.Log("LogHardPurchase2");
				if (transactionData != null) {
					DebugLogger.Log("transactionData != null");
				}
				// iOS transaction data also carries a receipt, which is passed to
				// MobileAppTracker. Any other data, including null, takes the else branch.
				// transactionData must be non-null whenever a purchase is found, because both the
				// else branch and the MD event read its TransactionId.
				if (transactionData is IOSInAppSuccessTransactionData) {
					DebugLogger.Log("transactionData is IOSInAppSuccessTransactionData");
					IOSInAppSuccessTransactionData iosTransactionData = transactionData as IOSInAppSuccessTransactionData;
					if (iosTransactionData != null) {
						DebugLogger.Log("iosTransactionData != null");
					}
					_handler.MobileAppTrackerLogPurchaseEvent(purchase.Price.Value, purchase.ProductId, iosTransactionData.TransactionId, iosTransactionData.Receipt);
					DebugLogger.Log("purchase.Price.Value : " + purchase.Price.Value);
					DebugLogger.Log("purchase.ProductId : " + purchase.ProductId);
					DebugLogger.Log("iosTransactionData.TransactionId : " + iosTransactionData.TransactionId);
					DebugLogger.Log("iosTransactionData.Receipt : " + iosTransactionData.Receipt);

					DebugLogger.Log("MobileAppTrackerLogPurchaseEvent1");
				} else {
					_handler.MobileAppTrackerLogPurchaseEvent(purchase.Price.Value, purchase.ProductId, transactionData.TransactionId);
					DebugLogger.Log("purchase.Price.Value : " + purchase.Price.Value);
					DebugLogger.Log("purchase.ProductId : " + purchase.ProductId);
					DebugLogger.Log("transactionData.TransactionId : " + transactionData.TransactionId);
					DebugLogger.Log("MobileAppTrackerLogPurchaseEvent2");
				}

				// The price is cast to float for the MD event, the same type the string-based
				// LogPurchaseEvent overload takes.
				AppPurchaseEvent purchaseEvent = new AppPurchaseEvent(purchase.ProductId, purchasePlace, (float)purchase.Price.Value, transactionData.TransactionId);
				_handler.MDLogEvent(purchaseEvent);
			}
			DebugLogger.Log("LogHardPurchase3");
		}

		/// <summary>
		/// Maps the three power-up object types to their boost types; any other object type logs
		/// nothing.
		/// </summary>
		public void LogBoostCreation(ObjectTypeEnum boostType)
		{
			switch (boostType)
			{
				case ObjectTypeEnum.PowerUpBomb:
					_handler.InfinarioLogBoostCreation(BoostType.Bomb);
					break;
				case ObjectTypeEnum.PowerUpArrow:
					_handler.InfinarioLogBoostCreation(BoostType.Arrow);
					break;
				case ObjectTypeEnum.PowerUpPrism:
					_handler.InfinarioLogBoostCreation(BoostType.Prism);
					break;
			}
		}

		public void LogStorePresented(ShopTabType shopType)
		{
			_handler.InfinarioLogStorePresented(shopType, _shopOpenType);
		}

		/// <summary>
		/// levelNumber is zero-based: MD gets it plus one and Infinario gets it as passed, with the
		/// seconds unchanged in both.
		/// </summary>
		public void LogJewelCrazeEnd(int levelNumber, int seconds)
		{
			JewelCrazeEndEvent endEvent = new JewelCrazeEndEvent(levelNumber + 1, seconds);
			_handler.MDLogEvent(endEvent);

			_handler.InfinarioLogJewelCrazeEnd(levelNumber, seconds);
		}

		/// <summary>
		/// The pause-screen methods share one pattern. Each reads the running level's zero-based
		/// number from GameManager, sends level + 1 to MD and sends the raw value to Infinario.
		/// </summary>
		public void LogPauseScreenPresented()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenPresentedEvent presentedEvent = new PauseScreenPresentedEvent(level + 1);
			_handler.MDLogEvent(presentedEvent);

			_handler.InfinarioLogPauseScreenPresented(level);
		}

		public void LogPauseScreenRestartClick()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenReplayEvent replayEvent = new PauseScreenReplayEvent(level + 1);
			_handler.MDLogEvent(replayEvent);

			_handler.InfinarioLogPauseScreenRestart(level);
		}

		public void LogPauseScreenQuitClick()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenQuitEvent quitEvent = new PauseScreenQuitEvent(level + 1);
			_handler.MDLogEvent(quitEvent);

			_handler.InfinarioLogPauseScreenQuit(level);
		}

		public void LogPauseScreenSettingsClick()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenSettingsEvent settingsEvent = new PauseScreenSettingsEvent(level + 1);
			_handler.MDLogEvent(settingsEvent);

			_handler.InfinarioLogPauseScreenSettings(level);
		}

		public void LogPauseScreenContinueClick()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenPlayEvent playEvent = new PauseScreenPlayEvent(level + 1);
			_handler.MDLogEvent(playEvent);

			_handler.InfinarioLogPauseScreenPlay(level);
		}

		public void LogPauseScreenCloseClick()
		{
			int level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			PauseScreenCloseEvent closeEvent = new PauseScreenCloseEvent(level + 1);
			_handler.MDLogEvent(closeEvent);

			_handler.InfinarioLogPauseScreenClose(level);
		}

		/// <summary>
		/// The screen type is the scene name, replaced by PopupPause when a pause popup exists in
		/// the Game scene. The level is the running level in Game and MaxOpenedLevel elsewhere,
		/// sent one-based to MD and raw to Infinario.
		/// </summary>
		public void LogSettingsClick()
		{
			string screenType = NavigationService.CurrentSceneType.ToString();
			if(NavigationService.CurrentSceneType == SceneType.Game)
			{
				PopupPause popup = UIManager.Instance.GetUiElement<PopupPause> ();
				if(popup != null)
				{
					screenType = "PopupPause";
				}
			}

			int level = LevelsStorage.Instance.MaxOpenedLevel;
			if (NavigationService.CurrentSceneType == SceneType.Game)
				level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			SettingsClickEvent clickEvent = new SettingsClickEvent(level + 1, screenType);
			_handler.MDLogEvent(clickEvent);

			_handler.InfinarioLogSettingsClick(level, screenType);
		}

		/// <summary>
		/// Follows the same level rule as LogSettingsClick: running level in Game, MaxOpenedLevel
		/// elsewhere.
		/// </summary>
		public void LogStoreOpen()
		{
			int level = LevelsStorage.Instance.MaxOpenedLevel;
			if (NavigationService.CurrentSceneType == SceneType.Game)
				level = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
			StoreOpenEvent openEvent = new StoreOpenEvent(level + 1);
			_handler.MDLogEvent(openEvent);

			_handler.InfinarioLogStoreOpen(level);
		}

		/// <summary>
		/// Energy is the total at the moment the fail screen closes. The MD event gets the
		/// one-based level; Infinario receives the whole level data.
		/// </summary>
		public void LogFailScreenClose(LevelData levelData)
		{
			int levelNumber = levelData.LevelNumber + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			FailedScreenCloseEvent closeEvent = new FailedScreenCloseEvent(levelData.LevelNumber + 1, energy);
			_handler.MDLogEvent(closeEvent);

			_handler.InfinarioLogFailedScreenClose(levelData);
		}

		public void LogFailScreenRestart(LevelData levelData)
		{
			int levelNumber = levelData.LevelNumber + 1;
			int energy = UserStorage.Instance.Energy.TotalValue;
			FailedScreenReplayEvent replayEvent = new FailedScreenReplayEvent(levelNumber, energy);
			_handler.MDLogEvent(replayEvent);

			_handler.InfinarioLogFailedScreenReplay(levelData);
		}

		/// <summary>
		/// The level is MaxOpenedLevel + 1 in every scene, and the banner name is the AdType enum
		/// name.
		/// </summary>
		public void LogBannerPresented(AdType adType)
		{
			int levelNumber = LevelsStorage.Instance.MaxOpenedLevel;
			string bannerName = adType.ToString();
			BannerPresentedEvent presentedEvent = new BannerPresentedEvent(levelNumber + 1, bannerName);
			_handler.MDLogEvent(presentedEvent);

			_handler.InfinarioLogBannerPresented(adType);
		}

		public void LogAchievementUnlocked(AchievementType type)
		{
			_handler.MobileAppTrackerLogAchievementUnlockedEvent(type);
		}

		public void LogFacebookShare()
		{
			_handler.MobileAppTrackerLogShareEvent();
		}

		/// <summary>
		/// AdsStateUpdated calls these on each Enabled or Disabled report, so repeated reports log
		/// repeatedly.
		/// </summary>
		public void LogAdsEnable()
		{
			_handler.InfinarioLogAdsEnable();
		}

		public void LogAdsDisable()
		{
			_handler.InfinarioLogAdsDisable();
		}

		public void LogDailyEventStart()
		{
			_handler.InfinarioLogDailyEventStart();
			DebugLogger.Log("PlatformServices: LogDailyEventStart");
		}

		public void LogDailyEventEnd(Server.DailyEvent.DailyEvent dailyEvent, List<UserReward> rewards)
		{
			_handler.InfinarioLogDailyEventEnd(dailyEvent, rewards);
			DebugLogger.Log("PlatformServices: LogDailyEventEnd");
		}

		public void LogHiddenTreasureFoundEvent()
		{
			_handler.InfinarioLogHiddenTreasureFoundEvent();
			CustomEvent customEvent = new CustomEvent(AnanyticEventType.HiddenTreasureFoundEvent);
			_handler.MDLogEvent(customEvent);
		}

		/// <summary>
		/// The MD event receives the key type as its integer enum value through Convert.ToInt32;
		/// Infinario gets the enum itself.
		/// </summary>
		public void LogHiddenTreasurePurchasedEvent(HiddenTreasureKeyType keyType, float timeLeft)
		{
			_handler.InfinarioLogHiddenTreasurePurchasedEvent(keyType, timeLeft);

			int keyTypeIndex = Convert.ToInt32(keyType);
			HiddenTreasurePurchasedEvent customEvent = new HiddenTreasurePurchasedEvent(timeLeft, keyTypeIndex);
			_handler.MDLogEvent(customEvent);
		}

		public void LogHiddenTreasureDescriptionOpenedEvent()
		{
			_handler.InfinarioLogHiddenTreasureDescriptionOpenedEvent();
			CustomEvent customEvent = new CustomEvent(AnanyticEventType.HiddenTreasureDescriptionOpenedEvent);
			_handler.MDLogEvent(customEvent);
		}

		#region LoadingGameAttempted

		/// <summary>
		/// success goes to MD as 1 or 0 and to Infinario as a bool. Infinario also receives the
		/// user id and timestamp, which the MD event does not carry.
		/// </summary>
		public void LogLoadingGameAttemptedEvent(string userId, int duration, DateTime timeStamp, bool success, string error)
		{
			int successValue = Convert.ToInt32(success);
			LoadingGameAttempted loadingGameAttempted = new LoadingGameAttempted(duration, successValue, error);
			_handler.MDLogEvent(loadingGameAttempted);

			_handler.InfinarioLogLoadingGameAttemptedEvent(userId, duration, timeStamp, success, error);
		}

		#endregion // LoadingGameAttempted

		#endregion // Analytics

		#region AD_COLONY_VIDEO

		public void InitAdColony()
		{
		}

		public void ShowAdColonyVideoAd()
		{
		}

		public bool AdColonyV4VCAvailable()
		{
			return false;
		}

		public int GetAdColonyRewardAmount()
		{
			return 0;
		}

		public bool NeedShowVideoAd()
		{
			return false;
		}

		#endregion // AD_COLONY_VIDEO

		#region MobileAppTracker

		/// <summary>
		/// The Log methods above call the handler's MobileAppTracker members directly, not through
		/// these wrappers.
		/// </summary>
		public void MobileAppTrackerInitialize()
		{
			_handler.MobileAppTrackerInitialize();
		}

		public void MobileAppTrackerLogEvent(string eventName)
		{
			_handler.MobileAppTrackerLogEvent(eventName);
		}

		public void MobileAppTrackerLogEvent(MATEvent matEvent)
		{
			_handler.MobileAppTrackerLogEvent(matEvent);
		}

		#endregion

		#region MNectar

		/// <summary>
		/// The recovery counters and availability checks live in the handler; these members only
		/// forward to it.
		/// </summary>
		public void SaveLastRecoveryDate()
		{
			_handler.SaveLastRecoveryDate();
		}

		public void IncreaseRecoveryAmountInLastPeriod()
		{
			_handler.IncreaseRecoveryAmountInLastPeriod();
		}

		public int GetRecoveryAmountInLastPeriod()
		{
			return _handler.GetRecoveryAmountInLastPeriod();
		}

		public bool RecoveryWithVideoAdAvailable()
		{
			return _handler.RecoveryWithVideoAdAvailable();
		}

		public bool RecoveryWithVideoAdEnabled()
		{
			return _handler.RecoveryWithVideoAdEnabled();
		}

		public bool MNectarAvailableForPlatform()
		{
			return _handler.MNectarAvailableForPlatform();
		}

		public void InitMNectarAd()
		{
			_handler.InitMNectarAd();
		}

		/// <summary>
		/// Shows the ad only when the handler reports one loaded; otherwise the call does nothing.
		/// SubscribeToMNectarAdLoaded gives a way to learn when loading completes.
		/// </summary>
		public void ShowMNectarAd()
		{
			if (IsMNectarAdLoaded())
			{
				_handler.ShowMNectarAd();
			}
		}

		public bool IsMNectarAdLoaded()
		{
			return _handler.IsMNectarAdLoaded();
		}

		public void RequestMNectarAd()
		{
			_handler.RequestMNectarAd();
		}

		/// <summary>
		/// These add to and remove from the handler's delegate fields directly, so an action added
		/// twice runs twice until it is removed twice.
		/// </summary>
		public void SubscribeToMNectarAdLoaded(Action action)
		{
			_handler.MNectarAdLoadedActions += action;
		}

		public void UnsubscribeFromMNectarAdLoaded(Action action)
		{
			_handler.MNectarAdLoadedActions -= action;
		}

		public void SubscribeToMNectarAdClosed(Action action)
		{
			_handler.MNectarAdClosedActions += action;
		}

		public void UnsubscribeFromMNectarAdClosed(Action action)
		{
			_handler.MNectarAdClosedActions -= action;
		}

		public void SubscribeToUserInteractedWithMNectarAd(Action action)
		{
			_handler.UserInteractedWithMNectarAd += action;
		}

		public void UnsubscribeFromUserInteractedWithMNectarAd(Action action)
		{
			_handler.UserInteractedWithMNectarAd -= action;
		}

		#endregion

		#region Video Ad

		public void InitVideoAd()
		{
			_handler.InitVideoAd();
		}

		public bool IsVideoAdAvailable()
		{
			return _handler.IsVideoAdAvailable();
		}

		public void ShowVideoAd()
		{
			_handler.ShowVideoAd();
		}

		/// <summary>
		/// The four callbacks are handed over as a set. Removing them later needs the same delegate
		/// instances.
		/// </summary>
		public void SubscribeToVideoAdEvents(Action<bool> videoAdLoaded, Action videoAdOpenedEvent, Action videoAdClosedEvent, Action<bool, int> videoAdViewedResultEvent)
		{
			_handler.SubscribeToVideoAdEvents(videoAdLoaded, videoAdOpenedEvent, videoAdClosedEvent, videoAdViewedResultEvent);
			Debug.Log("SubscribeToVideoAdEvents");
		}

		public void UnsubscribeFromVideoAdEvents(Action<bool> videoAdLoaded, Action videoAdOpenedEvent, Action videoAdClosedEvent, Action<bool, int> videoAdViewedResultEvent)
		{
			_handler.UnsubscribeFromVideoAdEvents(videoAdLoaded, videoAdOpenedEvent, videoAdClosedEvent, videoAdViewedResultEvent);
			Debug.Log("UnsubscribeFromVideoAdEvents");
		}

		#endregion

		public bool NeedShowPubNativeAd(PubNativeAdLocation adLocation, int levelNumber)
		{
			return _handler.NeedShowPubNativeAd(adLocation, levelNumber);
		}

		public string GetPlatformName()
		{
			return _handler.GetPlatformName();
		}

		/// <summary>
		/// Unity calls this with true when the application is paused and false when it resumes.
		/// Only the pause sends the close event; nothing is logged on resume.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				LogAppCloseEvent();
			}
		}

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Polls each frame while a callback is pending. On the first release of mouse button 0,
		/// which Unity by default also reports for touches, it starts the delayed call. It then
		/// clears the field, so the callback runs once.
		/// </summary>
		private void Update()
		{
			if (_lateInitializationCallback == null)
				return;
		
			if (Input.GetMouseButtonUp(0))
			{
				StartCoroutine(WaitLateInitialization(_lateInitializationCallback));
				_lateInitializationCallback = null;
				return;
			}
		}

		/// <summary>
		/// Pending callback set by LateInitialization; null means nothing is waiting.
		/// </summary>
		private Action _lateInitializationCallback;

		/// <summary>
		/// WaitForSeconds uses scaled time, so while Time.timeScale is 0 the callback does not fire
		/// until time resumes.
		/// </summary>
		private IEnumerator WaitLateInitialization(Action lateInitializationCallback)
		{
			yield return new WaitForSeconds(1f);
			lateInitializationCallback();
		}

		#endregion

		/// <summary>
		/// Stores the callback until the next click or tap. Calling again before then replaces the
		/// earlier callback, which never runs.
		/// </summary>
		public void LateInitialization(Action lateInitializationCallback)
		{
			_lateInitializationCallback = lateInitializationCallback;
		}

		/// <summary>
		/// Takes SystemInfo.operatingSystem up to its first dot, splits that prefix on spaces and
		/// parses the last piece as the major version. For Android OS 4.4.2 the prefix is Android
		/// OS 4 and the result is 4. int.Parse throws a FormatException when that last piece is not
		/// a plain integer.
		/// </summary>
		public static int GetAndroidTopVersion()
		{
			string device = SystemInfo.operatingSystem;
			device = device.Split(new char[]{ '.' })[0];
			string[] androidParts = device.Split(new char[]{ ' ' });
			device = androidParts [androidParts.Length - 1];
			int major = int.Parse (device);
			return major;
		}

		#region Distribution platforms
		
		/// <summary>
		/// The handler reports opening and closing through its more-apps callbacks, which this
		/// class re-raises as MoreAppsOpened and MoreAppsClosed.
		/// </summary>
		public void ShowMoreApps()
		{
			_handler.ShowMoreApps();
		}
		#endregion
	}
}
