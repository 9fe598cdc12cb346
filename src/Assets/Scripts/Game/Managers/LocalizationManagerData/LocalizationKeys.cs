/*
 * Holds the string keys that the localization code in this namespace looks up, plus three language
 * codes, all as compile-time constants in one static class. Apart from the language codes and one
 * boost-description entry, every constant's value is an exact copy of its own identifier, so the
 * name seen in code is the string that reaches any lookup. The class has no state, no methods and
 * no initialization order to respect. The C# compiler inlines each constant at every use site.
 * Keys are grouped by screen or feature, and several groups follow a regular naming grid (per
 * boost, per level goal, per tutorial step), as described below.
 */
namespace Assets.Scripts.Game.Managers.LocalizationManagerData
{
    /// <summary>
    /// Being static, the class cannot be instantiated or derived from, and members are read as
    /// LocalizationKeys.Name. Const fields are substituted into calling code at compile time, so an
    /// edited value takes effect only in code recompiled against the new class. They can also be
    /// used as switch case labels and attribute arguments. Renaming an identifier leaves its string
    /// unchanged, while editing a string changes the key every caller sends.
    /// </summary>
    public static class LocalizationKeys
    {
        /// <summary>
        /// These three language codes are the only members whose values are not shaped like a key
        /// name. A plain C# string equality test against them is ordinal and case-sensitive, so
        /// "EN" would not equal LanguageEn.
        /// </summary>
        public const string LanguageEn = "en";
        public const string LanguageRu = "ru";
        /// <summary>
        /// Unlike the two-letter values above, this value has a hyphenated second part, so a
        /// comparison with a bare two-letter code, or with a tag spelled or cased differently, will
        /// not equal it.
        /// </summary>
        public const string LanguageCn = "zn-CN";

        /// <summary>
        /// Boost helper keys form a grid of part by boost. Description and Name each exist for
        /// eight boosts in the same order: Arrow, Bomb, ClearDragon, FeedDragonling, OpenPrison,
        /// Prism, Freeze, Rain. Each value is KeyBoostsHelperBoost, then the part, then the boost;
        /// for example, Description plus Rain gives KeyBoostsHelperBoostDescriptionRain.
        /// </summary>
        public const string KeyBoostsHelperBoostDescriptionArrow = "KeyBoostsHelperBoostDescriptionArrow";
        public const string KeyBoostsHelperBoostDescriptionBomb = "KeyBoostsHelperBoostDescriptionBomb";
        public const string KeyBoostsHelperBoostDescriptionClearDragon = "KeyBoostsHelperBoostDescriptionClearDragon";
        public const string KeyBoostsHelperBoostDescriptionFeedDragonling = "KeyBoostsHelperBoostDescriptionFeedDragonling";
        public const string KeyBoostsHelperBoostDescriptionOpenPrison = "KeyBoostsHelperBoostDescriptionOpenPrison";
        public const string KeyBoostsHelperBoostDescriptionPrism = "KeyBoostsHelperBoostDescriptionPrism";
        public const string KeyBoostsHelperBoostDescriptionFreeze = "KeyBoostsHelperBoostDescriptionFreeze";
        public const string KeyBoostsHelperBoostDescriptionRain = "KeyBoostsHelperBoostDescriptionRain";
        /// <summary>
        /// Names follow the same eight-boost order as the descriptions above, so the two lists line
        /// up entry by entry. For example, the Name key for Bomb is KeyBoostsHelperBoost plus Name
        /// plus Bomb.
        /// </summary>
        public const string KeyBoostsHelperBoostNameArrow = "KeyBoostsHelperBoostNameArrow";
        public const string KeyBoostsHelperBoostNameBomb = "KeyBoostsHelperBoostNameBomb";
        public const string KeyBoostsHelperBoostNameClearDragon = "KeyBoostsHelperBoostNameClearDragon";
        public const string KeyBoostsHelperBoostNameFeedDragonling = "KeyBoostsHelperBoostNameFeedDragonling";
        public const string KeyBoostsHelperBoostNameOpenPrison = "KeyBoostsHelperBoostNameOpenPrison";
        public const string KeyBoostsHelperBoostNamePrism = "KeyBoostsHelperBoostNamePrism";
        public const string KeyBoostsHelperBoostNameFreeze = "KeyBoostsHelperBoostNameFreeze";
        public const string KeyBoostsHelperBoostNameRain = "KeyBoostsHelperBoostNameRain";
        /// <summary>
        /// Purchase-name keys use the prefix KeyBoostsHelperPurchase and cover only the first six
        /// boosts, stopping after Prism, so Freeze and Rain have no purchase-name constant in this
        /// class.
        /// </summary>
        public const string KeyBoostsHelperPurchaseNameArrow = "KeyBoostsHelperPurchaseNameArrow";
        public const string KeyBoostsHelperPurchaseNameBomb = "KeyBoostsHelperPurchaseNameBomb";
        public const string KeyBoostsHelperPurchaseNameClearDragon = "KeyBoostsHelperPurchaseNameClearDragon";
        public const string KeyBoostsHelperPurchaseNameFeedDragonling = "KeyBoostsHelperPurchaseNameFeedDragonling";
        public const string KeyBoostsHelperPurchaseNameOpenPrison = "KeyBoostsHelperPurchaseNameOpenPrison";
        public const string KeyBoostsHelperPurchaseNamePrism = "KeyBoostsHelperPurchaseNamePrism";

        /// <summary>
        /// The LoadOut tutorial keys have a lower-case t after Key, as the numbered tutorial keys
        /// below do, while the two page-button keys have an upper-case T. Because each value copies
        /// its name, that casing is part of the string and must be matched exactly wherever the key
        /// is written out as text.
        /// </summary>
        public const string KeytutorialLoadOut_step1 = "KeytutorialLoadOut_step1";
        public const string KeytutorialLoadOut_step2 = "KeytutorialLoadOut_step2";
        public const string KeytutorialLoadOut_step3 = "KeytutorialLoadOut_step3";
        /// <summary>
        /// These two button keys carry no tutorial number or step index, unlike the keys on either
        /// side of them.
        /// </summary>
        public const string KeyTutorialPageButtonSkip = "KeyTutorialPageButtonSkip";
        public const string KeyTutorialPageButtonOk = "KeyTutorialPageButtonOk";

        /// <summary>
        /// Numbered tutorial keys are Keytutorial, then a number, then _step and a step index
        /// starting at 1. The numbers are not contiguous: 1, 2, 2_1, 4, 5, 7, 8, 9, 12, 14, 15, 18,
        /// 21, 25, 30, 51, 81 and 110. Each has one to four steps, 35 keys in all, so a combination
        /// such as Keytutorial3_step1 or Keytutorial30_step5 has no constant here.
        /// </summary>
        public const string Keytutorial1_step1 = "Keytutorial1_step1";
        public const string Keytutorial1_step2 = "Keytutorial1_step2";
        public const string Keytutorial1_step3 = "Keytutorial1_step3";
        public const string Keytutorial2_step1 = "Keytutorial2_step1";
        public const string Keytutorial2_step2 = "Keytutorial2_step2";
        /// <summary>
        /// This number part itself contains an underscore, so splitting Keytutorial2_1_step1 on
        /// underscores yields three pieces (Keytutorial2, 1, step1), whereas every other tutorial
        /// key yields two.
        /// </summary>
        public const string Keytutorial2_1_step1 = "Keytutorial2_1_step1";
        public const string Keytutorial4_step1 = "Keytutorial4_step1";
        public const string Keytutorial4_step2 = "Keytutorial4_step2";
        public const string Keytutorial5_step1 = "Keytutorial5_step1";
        public const string Keytutorial5_step2 = "Keytutorial5_step2";
        public const string Keytutorial7_step1 = "Keytutorial7_step1";
        public const string Keytutorial7_step2 = "Keytutorial7_step2";
        public const string Keytutorial7_step3 = "Keytutorial7_step3";
        public const string Keytutorial8_step1 = "Keytutorial8_step1";
        public const string Keytutorial8_step2 = "Keytutorial8_step2";
        public const string Keytutorial9_step1 = "Keytutorial9_step1";
        public const string Keytutorial12_step1 = "Keytutorial12_step1";
        public const string Keytutorial12_step2 = "Keytutorial12_step2";
        public const string Keytutorial14_step1 = "Keytutorial14_step1";
        public const string Keytutorial15_step1 = "Keytutorial15_step1";
        public const string Keytutorial15_step2 = "Keytutorial15_step2";
        public const string Keytutorial18_step1 = "Keytutorial18_step1";
        public const string Keytutorial21_step1 = "Keytutorial21_step1";
        public const string Keytutorial21_step2 = "Keytutorial21_step2";
        public const string Keytutorial25_step1 = "Keytutorial25_step1";
        public const string Keytutorial30_step1 = "Keytutorial30_step1";
        public const string Keytutorial30_step2 = "Keytutorial30_step2";
        public const string Keytutorial30_step3 = "Keytutorial30_step3";
        /// <summary>
        /// Tutorial 30 is the only one with four steps, and step4 is the highest step index among
        /// all tutorial keys in the class.
        /// </summary>
        public const string Keytutorial30_step4 = "Keytutorial30_step4";
        public const string Keytutorial51_step1 = "Keytutorial51_step1";
        public const string Keytutorial51_step2 = "Keytutorial51_step2";
        public const string Keytutorial81_step1 = "Keytutorial81_step1";
        public const string Keytutorial81_step2 = "Keytutorial81_step2";
        public const string Keytutorial81_step3 = "Keytutorial81_step3";
        /// <summary>
        /// Tutorial 110 has a single step, like 2_1, 9, 14, 18 and 25.
        /// </summary>
        public const string Keytutorial110_step1 = "Keytutorial110_step1";

        /// <summary>
        /// The splash screen has one key, for its play button; no title or text key is declared for
        /// it.
        /// </summary>
        public const string KeySplashScreenButtonPlay = "KeySplashScreenButtonPlay";

        /// <summary>
        /// The ask-energy, send-energy and invite-friend groups share a four-key shape: Title,
        /// Info, SelectAll and one action key. The action keys are AskFriend here, Send for
        /// send-energy and Invite for invite-friend.
        /// </summary>
        public const string KeyPopupAskEnergyTitle = "KeyPopupAskEnergyTitle";
        public const string KeyPopupAskEnergyInfo = "KeyPopupAskEnergyInfo";
        public const string KeyPopupAskEnergySelectAll = "KeyPopupAskEnergySelectAll";
        public const string KeyPopupAskEnergyAskFriend = "KeyPopupAskEnergyAskFriend";

        /// <summary>
        /// The buy-boost popup has only a discount key and a how-to-use button key; the boost names
        /// and descriptions themselves come from the boost helper groups above.
        /// </summary>
        public const string KeyPopupBuyBoostDiscount = "KeyPopupBuyBoostDiscount";
        public const string KeyPopupBuyBoostHowUseMeButtonText = "KeyPopupBuyBoostHowUseMeButtonText";

        /// <summary>
        /// The buy-energy keys include KeyPopupBuyEnergy1In, whose distinguishing part starts with
        /// a digit. That is legal in an identifier after its first character and needs no special
        /// handling in the string.
        /// </summary>
        public const string KeyPopupBuyEnergyTitle = "KeyPopupBuyEnergyTitle";
        public const string KeyPopupBuyEnergy1In = "KeyPopupBuyEnergy1In";
        public const string KeyPopupBuyEnergyAskFriends = "KeyPopupBuyEnergyAskFriends";
        public const string KeyPopupBuyEnergyOr = "KeyPopupBuyEnergyOr";
        public const string KeyPopupBuyEnergyRefillFor = "KeyPopupBuyEnergyRefillFor";
        public const string KeyPopupBuyEnergyLblNoPurchase = "KeyPopupBuyEnergyLblNoPurchase";

        #region Credits

        /// <summary>
        /// The Credits and Loading regions only fold code in the editor; the constants inside them
        /// compile exactly like the others.
        /// </summary>
        public const string KeyPopupCreditsTitle = "KeyPopupCreditsTitle";
        public const string KeyPopupCreditsText = "KeyPopupCreditsText";

        #endregion

        /// <summary>
        /// Daily bonus keys hold no day index in their names, unlike the numbered notification keys
        /// near the end of the class, so DayNumber and Today are single keys rather than one per
        /// day.
        /// </summary>
        public const string KeyPopupDailyBonusTitle = "KeyPopupDailyBonusTitle";
        public const string KeyPopupDailyBonusButtonCollect = "KeyPopupDailyBonusButtonCollect";
        public const string KeyPopupDailyBonusDayNumber = "KeyPopupDailyBonusDayNumber";
        public const string KeyPopupDailyBonusToday = "KeyPopupDailyBonusToday";

        /// <summary>
        /// This popup group spells FaceBook with a capital B, while the share and rating-panel keys
        /// further down use Facebook. The casing is part of each value, so the two spellings are
        /// different keys.
        /// </summary>
        public const string KeyPopupFaceBookTitle = "KeyPopupFaceBookTitle";
        public const string KeyPopupFaceBookTextTop = "KeyPopupFaceBookTextTop";
        public const string KeyPopupFaceBookTextBottom = "KeyPopupFaceBookTextBottom";
        public const string KeyPopupFaceBookButtonConnect = "KeyPopupFaceBookButtonConnect";

        /// <summary>
        /// Avatar popup keys come in three sets: plain ones here, TextTitle ones, and ones that
        /// repeat Key after KeyPopupAvatar. KeepPlaying appears twice, as KeyPopupAvatarKeepPlaying
        /// and KeyPopupAvatarKeyTextKeepPlaying, and these are two distinct strings.
        /// </summary>
        public const string KeyPopupAvatarCongratulations = "KeyPopupAvatarCongratulations";
        public const string KeyPopupAvatarIntroducing = "KeyPopupAvatarIntroducing";
        public const string KeyPopupAvatarIntroducingHead = "KeyPopupAvatarIntroducingHead";
        public const string KeyPopupAvatarKeepPlaying = "KeyPopupAvatarKeepPlaying";
        public const string KeyPopupAvatarName = "KeyPopupAvatarName";

        /// <summary>
        /// The three TextTitle keys are Introducing, Congratulations and Reward. The first two also
        /// appear as plain keys above, without TextTitle.
        /// </summary>
        public const string KeyPopupAvatarTextTitleIntroducing = "KeyPopupAvatarTextTitleIntroducing";
        public const string KeyPopupAvatarTextTitleCongratulations = "KeyPopupAvatarTextTitleCongratulations";
        public const string KeyPopupAvatarTextTitleReward = "KeyPopupAvatarTextTitleReward";

        /// <summary>
        /// The inner Key in these three names is part of each value, so the values begin
        /// KeyPopupAvatarKey rather than KeyPopupAvatar followed directly by Button or Text.
        /// </summary>
        public const string KeyPopupAvatarKeyButtonClaim = "KeyPopupAvatarKeyButtonClaim";
        public const string KeyPopupAvatarKeyButtonClaimShare = "KeyPopupAvatarKeyButtonClaimShare";
        public const string KeyPopupAvatarKeyTextKeepPlaying = "KeyPopupAvatarKeyTextKeepPlaying";

        /// <summary>
        /// Title and Text pairs recur for Help, InternetNotReachable, BostInfo, RateIt and
        /// TimeAttention, and for Credits in the region above. Each pair differs only in its last
        /// word.
        /// </summary>
        public const string KeyPopupHelpTitle = "KeyPopupHelpTitle";
        public const string KeyPopupHelpText = "KeyPopupHelpText";

        /// <summary>
        /// Hint keys cover connect success and failure, sending, a locked boost and a star hint.
        /// All of them except the last share the prefix KeyPopupHintText; the star key is
        /// KeyPopupHintStarText.
        /// </summary>
        public const string KeyPopupHintTextConnectOk = "KeyPopupHintTextConnectOk";
        public const string KeyPopupHintTextConnectFailed = "KeyPopupHintTextConnectFailed";
        public const string KeyPopupHintTextSendEnrgy = "KeyPopupHintTextSendEnrgy";
        public const string KeyPopupHintTextSendInvite = "KeyPopupHintTextSendInvite";
        public const string KeyPopupHintTextBoostLock = "KeyPopupHintTextBoostLock";
        public const string KeyPopupHintStarText = "KeyPopupHintStarText";

        public const string KeyPopupInternetNotReachableTitle = "KeyPopupInternetNotReachableTitle";
        public const string KeyPopupInternetNotReachableText = "KeyPopupInternetNotReachableText";

        /// <summary>
        /// BostInfo is spelled as shown in both the identifier and the value, so the exact string
        /// is KeyPopupBostInfoTitle.
        /// </summary>
        public const string KeyPopupBostInfoTitle = "KeyPopupBostInfoTitle";
        public const string KeyPopupBostInfoText = "KeyPopupBostInfoText";

        public const string KeyPopupInviteFriendTitle = "KeyPopupInviteFriendTitle";
        public const string KeyPopupInviteFriendInfo = "KeyPopupInviteFriendInfo";
        public const string KeyPopupInviteFriendSelectAll = "KeyPopupInviteFriendSelectAll";
        public const string KeyPopupInviteFriendInvite = "KeyPopupInviteFriendInvite";

        /// <summary>
        /// The like-us popup has a title and a button key but no body text key.
        /// </summary>
        public const string KeyPopupLikeUsTitle = "KeyPopupLikeUsTitle";
        public const string KeyPopupLikeUsButtonLikeUs = "KeyPopupLikeUsButtonLikeUs";

        #region Loading

        /// <summary>
        /// Loading keys split into a default text, a friends-progress key and four asset-bundle
        /// keys: title, description, progress and download error.
        /// </summary>
        public const string KeyPopupLoadingDefaultText = "KeyPopupLoadingDefaultText";
        public const string KeyPopupLoadingFriendsProgress = "KeyPopupLoadingFriendsProgress";
        public const string KeyPopupLoadingAssetsBundleTitle = "KeyPopupLoadingAssetsBundleTitle";
        public const string KeyPopupLoadingAssetsBundleDescription = "KeyPopupLoadingAssetsBundleDescription";
        public const string KeyPopupLoadingAssetsBundleProgress = "KeyPopupLoadingAssetsBundleProgress";
        public const string KeyPopupLoadingAssetsBundleDownloadError = "KeyPopupLoadingAssetsBundleDownloadError";

        #endregion

        /// <summary>
        /// Apart from the title template and play button, the loadout popup has constraint keys:
        /// In, Time, and Moves in a Singular and a Plural form.
        /// </summary>
        public const string KeyPopupLoadOutTitleTemplate = "KeyPopupLoadOutTitleTemplate";
        public const string KeyPopupLoadOutButtonPlay = "KeyPopupLoadOutButtonPlay";
        public const string KeyPopupLoadOutConstraintIn = "KeyPopupLoadOutConstraintIn";
        public const string KeyPopupLoadOutConstraintMovesSingular = "KeyPopupLoadOutConstraintMovesSingular";
        public const string KeyPopupLoadOutConstraintMovesPlural = "KeyPopupLoadOutConstraintMovesPlural";
        public const string KeyPopupLoadOutConstraintTime = "KeyPopupLoadOutConstraintTime";
        /// <summary>
        /// Goal descriptions form a grid over twelve goals: BossFight, DefeatDragons, Digging,
        /// FeedDragonlings, FillBar, HatchDragonlingEggs, Prison, Score, Collect,
        /// CapturedDragonling, LostDragonlings and Undefined. Each goal has one Left key and a
        /// Right key in Singular and Plural forms, 36 keys in all. For Digging they are
        /// KeyPopupLoadOutDescription plus LeftDigging, RightDiggingSingular and
        /// RightDiggingPlural.
        /// </summary>
        public const string KeyPopupLoadOutDescriptionLeftBossFight = "KeyPopupLoadOutDescriptionLeftBossFight";
        public const string KeyPopupLoadOutDescriptionRightBossFightSingular = "KeyPopupLoadOutDescriptionRightBossFightSingular";
        public const string KeyPopupLoadOutDescriptionRightBossFightPlural = "KeyPopupLoadOutDescriptionRightBossFightPlural";
        public const string KeyPopupLoadOutDescriptionLeftDefeatDragons = "KeyPopupLoadOutDescriptionLeftDefeatDragons";
        public const string KeyPopupLoadOutDescriptionRightDefeatDragonsSingular = "KeyPopupLoadOutDescriptionRightDefeatDragonsSingular";
        public const string KeyPopupLoadOutDescriptionRightDefeatDragonsPlural = "KeyPopupLoadOutDescriptionRightDefeatDragonsPlural";
        public const string KeyPopupLoadOutDescriptionLeftDigging = "KeyPopupLoadOutDescriptionLeftDigging";
        public const string KeyPopupLoadOutDescriptionRightDiggingSingular = "KeyPopupLoadOutDescriptionRightDiggingSingular";
        public const string KeyPopupLoadOutDescriptionRightDiggingPlural = "KeyPopupLoadOutDescriptionRightDiggingPlural";
        public const string KeyPopupLoadOutDescriptionLeftFeedDragonlings = "KeyPopupLoadOutDescriptionLeftFeedDragonlings";
        public const string KeyPopupLoadOutDescriptionRightFeedDragonlingsSingular = "KeyPopupLoadOutDescriptionRightFeedDragonlingsSingular";
        public const string KeyPopupLoadOutDescriptionRightFeedDragonlingsPlural = "KeyPopupLoadOutDescriptionRightFeedDragonlingsPlural";
        public const string KeyPopupLoadOutDescriptionLeftFillBar = "KeyPopupLoadOutDescriptionLeftFillBar";
        public const string KeyPopupLoadOutDescriptionRightFillBarSingular = "KeyPopupLoadOutDescriptionRightFillBarSingular";
        public const string KeyPopupLoadOutDescriptionRightFillBarPlural = "KeyPopupLoadOutDescriptionRightFillBarPlural";
        public const string KeyPopupLoadOutDescriptionLeftHatchDragonlingEggs = "KeyPopupLoadOutDescriptionLeftHatchDragonlingEggs";
        public const string KeyPopupLoadOutDescriptionRightHatchDragonlingEggsSingular = "KeyPopupLoadOutDescriptionRightHatchDragonlingEggsSingular";
        public const string KeyPopupLoadOutDescriptionRightHatchDragonlingEggsPlural = "KeyPopupLoadOutDescriptionRightHatchDragonlingEggsPlural";
        public const string KeyPopupLoadOutDescriptionLeftPrison = "KeyPopupLoadOutDescriptionLeftPrison";
        public const string KeyPopupLoadOutDescriptionRightPrisonSingular = "KeyPopupLoadOutDescriptionRightPrisonSingular";
        public const string KeyPopupLoadOutDescriptionRightPrisonPlural = "KeyPopupLoadOutDescriptionRightPrisonPlural";
        public const string KeyPopupLoadOutDescriptionLeftScore = "KeyPopupLoadOutDescriptionLeftScore";
        public const string KeyPopupLoadOutDescriptionRightScoreSingular = "KeyPopupLoadOutDescriptionRightScoreSingular";
        public const string KeyPopupLoadOutDescriptionRightScorePlural = "KeyPopupLoadOutDescriptionRightScorePlural";
        public const string KeyPopupLoadOutDescriptionLeftCollect = "KeyPopupLoadOutDescriptionLeftCollect";
        public const string KeyPopupLoadOutDescriptionRightCollectSingular = "KeyPopupLoadOutDescriptionRightCollectSingular";
        public const string KeyPopupLoadOutDescriptionRightCollectPlural = "KeyPopupLoadOutDescriptionRightCollectPlural";
        public const string KeyPopupLoadOutDescriptionLeftCapturedDragonling = "KeyPopupLoadOutDescriptionLeftCapturedDragonling";
        public const string KeyPopupLoadOutDescriptionRightCapturedDragonlingSingular = "KeyPopupLoadOutDescriptionRightCapturedDragonlingSingular";
        public const string KeyPopupLoadOutDescriptionRightCapturedDragonlingPlural = "KeyPopupLoadOutDescriptionRightCapturedDragonlingPlural";
        public const string KeyPopupLoadOutDescriptionLeftLostDragonlings = "KeyPopupLoadOutDescriptionLeftLostDragonlings";
        public const string KeyPopupLoadOutDescriptionRightLostDragonlingsSingular = "KeyPopupLoadOutDescriptionRightLostDragonlingsSingular";
        public const string KeyPopupLoadOutDescriptionRightLostDragonlingsPlural = "KeyPopupLoadOutDescriptionRightLostDragonlingsPlural";
        /// <summary>
        /// Undefined is the only goal in this grid with no win-text, lose-text or match-bonus
        /// counterpart anywhere in the class.
        /// </summary>
        public const string KeyPopupLoadOutDescriptionLeftUndefined = "KeyPopupLoadOutDescriptionLeftUndefined";
        public const string KeyPopupLoadOutDescriptionRightUndefinedSingular = "KeyPopupLoadOutDescriptionRightUndefinedSingular";
        public const string KeyPopupLoadOutDescriptionRightUndefinedPlural = "KeyPopupLoadOutDescriptionRightUndefinedPlural";

        /// <summary>
        /// Quit and Restart each have a Title and a Message key, but the Ok and Cancel button keys
        /// exist once and are not split by variant.
        /// </summary>
        public const string KeyPopupLoseLifeQuitTitle = "KeyPopupLoseLifeQuitTitle";
        public const string KeyPopupLoseLifeRestartTitle = "KeyPopupLoseLifeRestartTitle";
        public const string KeyPopupLoseLifeQuitMessage = "KeyPopupLoseLifeQuitMessage";
        public const string KeyPopupLoseLifeRestartMessage = "KeyPopupLoseLifeRestartMessage";
        public const string KeyPopupLoseLifeButtonOk = "KeyPopupLoseLifeButtonOk";
        public const string KeyPopupLoseLifeButtonCancel = "KeyPopupLoseLifeButtonCancel";

        /// <summary>
        /// NoMessages and ButtonInvite each have a NoInvites variant, so the inbox has two message
        /// keys and two invite-button keys.
        /// </summary>
        public const string KeyPopupMessageInBoxTitle = "KeyPopupMessageInBoxTitle";
        public const string KeyPopupMessageInBoxNoMessages = "KeyPopupMessageInBoxNoMessages";
        public const string KeyPopupMessageInBoxNoMessagesNoInvites = "KeyPopupMessageInBoxNoMessagesNoInvites";
        public const string KeyPopupMessageInBoxAccept = "KeyPopupMessageInBoxAccept";
        public const string KeyPopupMessageInBoxButtonInvite = "KeyPopupMessageInBoxButtonInvite";
        public const string KeyPopupMessageInBoxButtonInviteNoInvites = "KeyPopupMessageInBoxButtonInviteNoInvites";

        /// <summary>
        /// These two keys start with KeyMovingPopup rather than KeyPopup, so a search on the
        /// KeyPopup prefix does not find them.
        /// </summary>
        public const string KeyMovingPopupLevelComplete = "KeyMovingPopupLevelComplete";
        public const string KeyMovingPopupJewelCraze = "KeyMovingPopupJewelCraze";

        /// <summary>
        /// The no-ads group has seven keys, including title, button, offer-expiry, limited-timer,
        /// price and description keys.
        /// </summary>
        public const string KeyPopupNoAdsTitle = "KeyPopupNoAdsTitle";
        public const string KeyPopupNoAdsGamePurchase = "KeyPopupNoAdsGamePurchase";
        public const string KeyPopupNoAdsOfferWillExpire = "KeyPopupNoAdsOfferWillExpire";
        public const string KeyPopupNoAdsButtonOk = "KeyPopupNoAdsButtonOk";
        public const string KeyPopupNoAdsLimitedTimerOffer = "KeyPopupNoAdsLimitedTimerOffer";
        public const string KeyPopupNoAdsGetItAllFor = "KeyPopupNoAdsGetItAllFor";
        public const string KeyPopupNoAdsDescriptionInfo = "KeyPopupNoAdsDescriptionInfo";

        /// <summary>
        /// NotEnough titles exist for Gems and XCoins. Payment titles come as a Left and Right
        /// pair, alongside a more-options button key and a free-items key.
        /// </summary>
        public const string KeyPopupNotEnoughTitleGems = "KeyPopupNotEnoughTitleGems";
        public const string KeyPopupNotEnoughTitleXCoins = "KeyPopupNotEnoughTitleXCoins";
        public const string KeyPopupNotEnoughPaymentLeftTitle = "KeyPopupNotEnoughPaymentLeftTitle";
        public const string KeyPopupNotEnoughPaymentRightTitle = "KeyPopupNotEnoughPaymentRightTitle";
        public const string KeyPopupNotEnoughButtonMoreOptions = "KeyPopupNotEnoughButtonMoreOptions";
        public const string KeyPopupNotEnoughFreeItems = "KeyPopupNotEnoughFreeItems";

        /// <summary>
        /// These popup keys for notifications are separate from the KeyNotification keys near the
        /// end of the class, which lack the Popup part.
        /// </summary>
        public const string KeyPopupNotificationsTitle = "KeyPopupNotificationsTitle";
        public const string KeyPopupNotificationsDescription = "KeyPopupNotificationsDescription";
        public const string KeyPopupNotificationsButtonYes = "KeyPopupNotificationsButtonYes";
        public const string KeyPopupNotificationsButtonNo = "KeyPopupNotificationsButtonNo";

        /// <summary>
        /// Titles and messages run in parallel over NotEnoughMoves, NotEnoughMovesInGame,
        /// NotEnoughHealth and NotEnoughTime. Replacing Title with Message in one key gives its
        /// partner, for example KeyPopupOutOfLimitTitleNotEnoughTime becomes
        /// KeyPopupOutOfLimitMessageNotEnoughTime.
        /// </summary>
        public const string KeyPopupOutOfLimitTitleNotEnoughMoves = "KeyPopupOutOfLimitTitleNotEnoughMoves";
        public const string KeyPopupOutOfLimitTitleNotEnoughMovesInGame = "KeyPopupOutOfLimitTitleNotEnoughMovesInGame";
        public const string KeyPopupOutOfLimitTitleNotEnoughHealth = "KeyPopupOutOfLimitTitleNotEnoughHealth";
        public const string KeyPopupOutOfLimitTitleNotEnoughTime = "KeyPopupOutOfLimitTitleNotEnoughTime";

        public const string KeyPopupOutOfLimitMessageNotEnoughMoves = "KeyPopupOutOfLimitMessageNotEnoughMoves";
        public const string KeyPopupOutOfLimitMessageNotEnoughMovesInGame = "KeyPopupOutOfLimitMessageNotEnoughMovesInGame";
        public const string KeyPopupOutOfLimitMessageNotEnoughHealth = "KeyPopupOutOfLimitMessageNotEnoughHealth";
        public const string KeyPopupOutOfLimitMessageNotEnoughTime = "KeyPopupOutOfLimitMessageNotEnoughTime";

        /// <summary>
        /// InGameLeft and InGameRight share the Message prefix but have no Title counterparts, so
        /// they stand outside the four-way pattern above.
        /// </summary>
        public const string KeyPopupOutOfLimitMessageInGameLeft = "KeyPopupOutOfLimitMessageInGameLeft";
        public const string KeyPopupOutOfLimitMessageInGameRight = "KeyPopupOutOfLimitMessageInGameRight";

        /// <summary>
        /// The moves and health entries here continue the OutOfLimit prefix, but KeyWatchVideo has
        /// no popup prefix at all, even though it is declared in this group.
        /// </summary>
        public const string KeyPopupOutOfLimitMovesAdditionalValue = "KeyPopupOutOfLimitMovesAdditionalValue";
        public const string KeyPopupOutOfLimitHealthOfferText = "KeyPopupOutOfLimitHealthOfferText";
        public const string KeyWatchVideo = "KeyWatchVideo";

        /// <summary>
        /// The pause popup has only a title key.
        /// </summary>
        public const string KeyPopupPauseTitle = "KeyPopupPauseTitle";

        public const string KeyPopupRateItTitle = "KeyPopupRateItTitle";
        public const string KeyPopupRateItText = "KeyPopupRateItText";

        /// <summary>
        /// Send-energy keys follow the same Title, Info, SelectAll shape as ask-energy and
        /// invite-friend, with Send as the action key.
        /// </summary>
        public const string KeyPopupSendEnergyTitle = "KeyPopupSendEnergyTitle";
        public const string KeyPopupSendEnergyInfo = "KeyPopupSendEnergyInfo";
        public const string KeyPopupSendEnergySelectAll = "KeyPopupSendEnergySelectAll";
        public const string KeyPopupSendEnergySend = "KeyPopupSendEnergySend";

        /// <summary>
        /// Settings has twelve keys, from the title through language. The two FlagSprite keys,
        /// Normal and Pressed, are declared as ordinary strings like every other entry.
        /// </summary>
        public const string KeyPopupSettingsTitle = "KeyPopupSettingsTitle";
        public const string KeyPopupSettingsLogin = "KeyPopupSettingsLogin";
        public const string KeyPopupSettingsLogout = "KeyPopupSettingsLogout";
        public const string KeyPopupSettingsMusic = "KeyPopupSettingsMusic";
        public const string KeyPopupSettingsSound = "KeyPopupSettingsSound";
        public const string KeyPopupSettingsRestore = "KeyPopupSettingsRestore";
        public const string KeyPopupSettingsHelp = "KeyPopupSettingsHelp";
        public const string KeyPopupSettingsPlayerName = "KeyPopupSettingsPlayerName";
        public const string KeyPopupSettingsNotifications = "KeyPopupSettingsNotifications";
        public const string KeyPopupSettingsLanguage = "KeyPopupSettingsLanguage";
        public const string KeyPopupSettingsFlagSpriteNormal = "KeyPopupSettingsFlagSpriteNormal";
        public const string KeyPopupSettingsFlagSpritePressed = "KeyPopupSettingsFlagSpritePressed";

        /// <summary>
        /// This group spells Facebook with a lower-case b, unlike the FaceBook popup group above,
        /// and the value keeps that casing.
        /// </summary>
        public const string KeyPopupShareFacebookTitle = "KeyPopupShareFacebookTitle";
        public const string KeyPopupShareFacebookMessage = "KeyPopupShareFacebookMessage";
        public const string KeyPopupShareFacebookButtonShare = "KeyPopupShareFacebookButtonShare";

        /// <summary>
        /// The shop group has thirteen keys, covering title, three sheets, badges, labels and a
        /// free-item key. KeyPopupShopADS ends in three capitals, which its value keeps.
        /// </summary>
        public const string KeyPopupShopTitle = "KeyPopupShopTitle";
        public const string KeyPopupShopADS = "KeyPopupShopADS";
        public const string KeyPopupShopCoinSheet = "KeyPopupShopCoinSheet";
        public const string KeyPopupShopGemSheet = "KeyPopupShopGemSheet";
        public const string KeyPopupShopDealsSheet = "KeyPopupShopDealsSheet";
        public const string KeyPopupShopMostPopular = "KeyPopupShopMostPopular";
        public const string KeyPopupShopBestValue = "KeyPopupShopBestValue";
        public const string KeyPopupShopExclusiveOffer = "KeyPopupShopExclusiveOffer";
        public const string KeyPopupShopLayerNoPurchases = "KeyPopupShopLayerNoPurchases";
        public const string KeyPopupShopSaleLabel = "KeyPopupShopSaleLabel";
        public const string KeyPopupShopFreeItem = "KeyPopupShopFreeItem";
        public const string KeyPopupShopLabelNoDeals = "KeyPopupShopLabelNoDeals";
        public const string KeyPopupShopLabelActualPrice = "KeyPopupShopLabelActualPrice";

        public const string KeyPopupTimeAttentionTitle = "KeyPopupTimeAttentionTitle";
        public const string KeyPopupTimeAttentionText = "KeyPopupTimeAttentionText";

        /// <summary>
        /// The updates popup has a title, a description and an update button key.
        /// </summary>
        public const string KeyPopupUpdatesTitle = "KeyPopupUpdatesTitle";
        public const string KeyPopupUpdatesDescription = "KeyPopupUpdatesDescription";
        public const string KeyPopupUpdatesButtonUpdate = "KeyPopupUpdatesButtonUpdate";

        /// <summary>
        /// Titles are declared before descriptions, each in Offer then Reward order, giving a
        /// two-by-two set of Offer or Reward by Title or Description.
        /// </summary>
        public const string KeyPopupVideoAdOfferTitle = "KeyPopupVideoAdOfferTitle";
        public const string KeyPopupVideoAdRewardTitle = "KeyPopupVideoAdRewardTitle";
        public const string KeyPopupVideoAdOfferDescription = "KeyPopupVideoAdOfferDescription";
        public const string KeyPopupVideoAdRewardDescription = "KeyPopupVideoAdRewardDescription";

        /// <summary>
        /// This is the only key whose value is not its identifier: the constant is named with a
        /// Pattern suffix, but its string stops at Title. The string every caller receives is
        /// therefore KeyPopupBoostDescriptionTitle, and searching for the identifier text finds
        /// only this declaration.
        /// </summary>
        public const string KeyPopupBoostDescriptionTitlePattern = "KeyPopupBoostDescriptionTitle";
        public const string KeyPopupBoostDescriptionTapToSelect = "KeyPopupBoostDescriptionTapToSelect";
        /// <summary>
        /// FirstGrid and SecondGrid exist for ArrowBombPrism, but ClearFeedOpen has only a
        /// FirstGrid key.
        /// </summary>
        public const string KeyPopupBoostDescriptionFirstGridArrowBombPrism = "KeyPopupBoostDescriptionFirstGridArrowBombPrism";
        public const string KeyPopupBoostDescriptionSecondGridArrowBombPrism = "KeyPopupBoostDescriptionSecondGridArrowBombPrism";
        public const string KeyPopupBoostDescriptionFirstGridClearFeedOpen = "KeyPopupBoostDescriptionFirstGridClearFeedOpen";
        public const string KeyPopupBoostDescriptionLoadingText = "KeyPopupBoostDescriptionLoadingText";

        /// <summary>
        /// Win texts cover eleven goals, the same set and order as the loadout grid minus
        /// Undefined, each as KeyWinText plus the goal name, for example KeyWinTextPrison.
        /// </summary>
        public const string KeyWinTextBossFight = "KeyWinTextBossFight";
        public const string KeyWinTextDefeatDragons = "KeyWinTextDefeatDragons";
        public const string KeyWinTextDigging = "KeyWinTextDigging";
        public const string KeyWinTextFeedDragonlings = "KeyWinTextFeedDragonlings";
        public const string KeyWinTextFillBar = "KeyWinTextFillBar";
        public const string KeyWinTextHatchDragonlingEggs = "KeyWinTextHatchDragonlingEggs";
        public const string KeyWinTextPrison = "KeyWinTextPrison";
        public const string KeyWinTextScore = "KeyWinTextScore";
        public const string KeyWinTextCollect = "KeyWinTextCollect";
        public const string KeyWinTextCapturedDragonling = "KeyWinTextCapturedDragonling";
        public const string KeyWinTextLostDragonlings = "KeyWinTextLostDragonlings";

        /// <summary>
        /// Lose texts mirror the win texts goal for goal, so swapping Win for Lose gives the
        /// partner key, for example KeyWinTextScore becomes KeyLoseTextScore.
        /// </summary>
        public const string KeyLoseTextBossFight = "KeyLoseTextBossFight";
        public const string KeyLoseTextDefeatDragons = "KeyLoseTextDefeatDragons";
        public const string KeyLoseTextDigging = "KeyLoseTextDigging";
        public const string KeyLoseTextFeedDragonlings = "KeyLoseTextFeedDragonlings";
        public const string KeyLoseTextFillBar = "KeyLoseTextFillBar";
        public const string KeyLoseTextHatchDragonlingEggs = "KeyLoseTextHatchDragonlingEggs";
        public const string KeyLoseTextPrison = "KeyLoseTextPrison";
        public const string KeyLoseTextScore = "KeyLoseTextScore";
        public const string KeyLoseTextCollect = "KeyLoseTextCollect";
        public const string KeyLoseTextCapturedDragonling = "KeyLoseTextCapturedDragonling";
        public const string KeyLoseTextLostDragonlings = "KeyLoseTextLostDragonlings";

        /// <summary>
        /// Award labels are numbered 1 to 4 only; there is no constant for 0 or 5.
        /// </summary>
        public const string KeyRatingLabelAward1 = "KeyRatingLabelAward1";
        public const string KeyRatingLabelAward2 = "KeyRatingLabelAward2";
        public const string KeyRatingLabelAward3 = "KeyRatingLabelAward3";
        public const string KeyRatingLabelAward4 = "KeyRatingLabelAward4";
        public const string KeyRatingPanelFacebookButton = "KeyRatingPanelFacebookButton";
        public const string KeyRatingPanelProgressText = "KeyRatingPanelProgressText";

        /// <summary>
        /// The win popup has title, score and three button keys: Next, Share and Ok.
        /// </summary>
        public const string KeyPopupWinTitle = "KeyPopupWinTitle";
        public const string KeyPopupWinScore = "KeyPopupWinScore";
        public const string KeyPopupWinButtonNext = "KeyPopupWinButtonNext";
        public const string KeyPopupWinButtonShare = "KeyPopupWinButtonShare";
        public const string KeyPopupWinButtonOk = "KeyPopupWinButtonOk";

        /// <summary>
        /// Beat and Passed both carry a FriendName key and a ButtonShare key, but only Beat has a
        /// YourName key.
        /// </summary>
        public const string KeyPopupBeatTitle = "KeyPopupBeatTitle";
        public const string KeyPopupBeatDescription = "KeyPopupBeatDescription";
        public const string KeyPopupBeatButtonShare = "KeyPopupBeatButtonShare";
        public const string KeyPopupBeatFriendName = "KeyPopupBeatFriendName";
        public const string KeyPopupBeatYourName = "KeyPopupBeatYourName";

        public const string KeyPopupPassedTitle = "KeyPopupPassedTitle";
        public const string KeyPopupPassedMessage = "KeyPopupPassedMessage";
        public const string KeyPopupPassedButtonShare = "KeyPopupPassedButtonShare";
        public const string KeyPopupPassedFriendName = "KeyPopupPassedFriendName";

        /// <summary>
        /// The lose popup has a reward key as well as title, score and play-button keys.
        /// </summary>
        public const string KeyPopupLoseTitle = "KeyPopupLoseTitle";
        public const string KeyPopupLoseScore = "KeyPopupLoseScore";
        public const string KeyPopupLoseReward = "KeyPopupLoseReward";
        public const string KeyPopupLoseButtonPlay = "KeyPopupLoseButtonPlay";

        /// <summary>
        /// Claim titles split into Win and Lose variants, while the text and the claim button key
        /// are single keys. The daily-event claim key stands alone after them.
        /// </summary>
        public const string KeyPopupClaimTitleWin = "KeyPopupClaimTitleWin";
        public const string KeyPopupClaimTitleLose = "KeyPopupClaimTitleLose";
        public const string KeyPopupClaimText = "KeyPopupClaimText";
        public const string KeyPopupClaimButtonClaim = "KeyPopupClaimButtonClaim";

        public const string KeyPopupClaimDailyEvent = "KeyPopupClaimDailyEvent";

        /// <summary>
        /// Hidden treasure keys span three stages (Buy, Congratulations and Description), each with
        /// a Title and a Description plus one extra key. The Description stage's own description
        /// key repeats the word, as KeyPopupHiddenTreasureDescriptionDescription.
        /// </summary>
        public const string KeyPopupHiddenTreasureBuyTitle = "KeyPopupHiddenTreasureBuyTitle";
        public const string KeyPopupHiddenTreasureBuyDescription = "KeyPopupHiddenTreasureBuyDescription";
        public const string KeyPopupHiddenTreasureBuyTimeLeftDescription = "KeyPopupHiddenTreasureBuyTimeLeftDescription";

        public const string KeyPopupHiddenTreasureCongratulationsTitle = "KeyPopupHiddenTreasureCongratulationsTitle";
        public const string KeyPopupHiddenTreasureCongratulationsDescription = "KeyPopupHiddenTreasureCongratulationsDescription";
        public const string KeyPopupHiddenTreasureCongratulationsClaimButtonText = "KeyPopupHiddenTreasureCongratulationsClaimButtonText";

        public const string KeyPopupHiddenTreasureDescriptionTitle = "KeyPopupHiddenTreasureDescriptionTitle";
        public const string KeyPopupHiddenTreasureDescriptionDescription = "KeyPopupHiddenTreasureDescriptionDescription";
        public const string KeyPopupHiddenTreasureDescriptionFindButtonText = "KeyPopupHiddenTreasureDescriptionFindButtonText";

        /// <summary>
        /// Item message keys come in Accept, Send and Award sets. Send has both a ButtonAccept and
        /// a ButtonSend key, while Accept has only ButtonAccept and Award only ButtonOk.
        /// </summary>
        public const string KeyItemMessageAcceptTitle = "KeyItemMessageAcceptTitle";
        public const string KeyItemMessageAcceptText = "KeyItemMessageAcceptText";
        public const string KeyItemMessageAcceptButtonAccept = "KeyItemMessageAcceptButtonAccept";

        public const string KeyItemMessageSendTitle = "KeyItemMessageSendTitle";
        public const string KeyItemMessageSendText = "KeyItemMessageSendText";
        public const string KeyItemMessageSendButtonAccept = "KeyItemMessageSendButtonAccept";
        public const string KeyItemMessageSendButtonSend = "KeyItemMessageSendButtonSend";

        public const string KeyItemMessageAwardTitle = "KeyItemMessageAwardTitle";
        public const string KeyItemMessageAwardTextTop = "KeyItemMessageAwardTextTop";
        public const string KeyItemMessageAwardTextBottom = "KeyItemMessageAwardTextBottom";
        public const string KeyItemMessageAwardButtonOk = "KeyItemMessageAwardButtonOk";

        /// <summary>
        /// These keys use the MapKey prefix rather than Key, and CommingSoon is part of the value
        /// exactly as spelled.
        /// </summary>
        public const string MapKeyPanelXCoinTimerIn = "MapKeyPanelXCoinTimerIn";
        public const string MapKeyUIPanelControlDeal = "MapKeyUIPanelControlDeal";
        public const string MapKeyUIPanelControlSale = "MapKeyUIPanelControlSale";
        public const string MapKeyUIPanelControlDailyEvent = "MapKeyUIPanelControlDailyEvent";
        public const string MapKeyUIPanelControlJoin = "MapKeyUIPanelControlJoin";
        public const string MapKeyUIPanelControlCommingSoon = "MapKeyUIPanelControlCommingSoon";

        public const string MapKeySceneDailyEvent = "MapKeySceneDailyEvent";
        /// <summary>
        /// This key sits among the MapKey entries but uses the plain Key prefix, and its value
        /// keeps the spelling Avalible.
        /// </summary>
        public const string KeySceneDailyEventAvalibleText = "KeySceneDailyEventAvalibleText";

        /// <summary>
        /// This is the only key with the GameKey prefix.
        /// </summary>
        public const string GameKeyMoviesLabel = "GameKeyMoviesLabel";

        /// <summary>
        /// These three share the KeyRatingPanel prefix with the Facebook-button and progress keys
        /// declared further up, though they are declared apart from them.
        /// </summary>
        public const string KeyRatingPanelUserResultNA = "KeyRatingPanelUserResultNA";
        public const string KeyRatingPanelUserFriendName = "KeyRatingPanelUserFriendName";
        public const string KeyRatingPanelYouLabel = "KeyRatingPanelYouLabel";

        /// <summary>
        /// Share messages are one plain key plus Win, Beat, Passed and Frame variants. Win, Beat
        /// and Passed match the names of the three result popup groups above.
        /// </summary>
        public const string KeyShareMessage = "KeyShareMessage";
        public const string KeyShareMessageWin = "KeyShareMessageWin";
        public const string KeyShareMessageBeat = "KeyShareMessageBeat";
        public const string KeyShareMessagePassed = "KeyShareMessagePassed";
        public const string KeyShareMessageFrame = "KeyShareMessageFrame";

        public const string KeyInviteMessageTitle = "KeyInviteMessageTitle";
        public const string KeyInviteMessageText = "KeyInviteMessageText";

        /// <summary>
        /// MNectar reward keys exist for Moves, Health and Energy, and the MNectar part stays as
        /// written in each value.
        /// </summary>
        public const string KeyPopupMNectarRewardMoves = "KeyPopupMNectarRewardMoves";
        public const string KeyPopupMNectarRewardHealth = "KeyPopupMNectarRewardHealth";
        public const string KeyPopupMNectarRewardEnergy = "KeyPopupMNectarRewardEnergy";

        public const string KeyObjectiveBonusText = "KeyObjectiveBonusText";

        /// <summary>
        /// Match-bonus keys begin with four numbered texts, 1 to 4. Then come three parallel sets
        /// of nine goals (plain, Singular and Some), each covering Collect, BossFight,
        /// DefeatDragons, Digging, FeedDragonlings, HatchDragonlingEggs, LostDragonlings, Prison
        /// and CapturedDragonling. FillBar and Score, which have win and lose texts, have no
        /// match-bonus key.
        /// </summary>
        public const string KeyMatchBonusText1 = "KeyMatchBonusText1";
        public const string KeyMatchBonusText2 = "KeyMatchBonusText2";
        public const string KeyMatchBonusText3 = "KeyMatchBonusText3";
        public const string KeyMatchBonusText4 = "KeyMatchBonusText4";
        public const string KeyMatchBonusCollect = "KeyMatchBonusCollect";
        public const string KeyMatchBonusBossFight = "KeyMatchBonusBossFight";
        public const string KeyMatchBonusDefeatDragons = "KeyMatchBonusDefeatDragons";
        public const string KeyMatchBonusDigging = "KeyMatchBonusDigging";
        public const string KeyMatchBonusFeedDragonlings = "KeyMatchBonusFeedDragonlings";
        public const string KeyMatchBonusHatchDragonlingEggs = "KeyMatchBonusHatchDragonlingEggs";
        public const string KeyMatchBonusLostDragonlings = "KeyMatchBonusLostDragonlings";
        public const string KeyMatchBonusPrison = "KeyMatchBonusPrison";
        /// <summary>
        /// In all three sets the CapturedDragonling entries use the prefix KeyMatch rather than
        /// KeyMatchBonus, so they differ from their neighbours by more than the goal name. For
        /// example, the Some form is KeyMatchCapturedDragonlingSome.
        /// </summary>
        public const string KeyMatchCapturedDragonling = "KeyMatchCapturedDragonling";
        public const string KeyMatchBonusCollectSingular = "KeyMatchBonusCollectSingular";
        public const string KeyMatchBonusBossFightSingular = "KeyMatchBonusBossFightSingular";
        public const string KeyMatchBonusDefeatDragonsSingular = "KeyMatchBonusDefeatDragonsSingular";
        public const string KeyMatchBonusDiggingSingular = "KeyMatchBonusDiggingSingular";
        public const string KeyMatchBonusFeedDragonlingsSingular = "KeyMatchBonusFeedDragonlingsSingular";
        public const string KeyMatchBonusHatchDragonlingEggsSingular = "KeyMatchBonusHatchDragonlingEggsSingular";
        public const string KeyMatchBonusLostDragonlingsSingular = "KeyMatchBonusLostDragonlingsSingular";
        public const string KeyMatchBonusPrisonSingular = "KeyMatchBonusPrisonSingular";
        public const string KeyMatchCapturedDragonlingSingular = "KeyMatchCapturedDragonlingSingular";
        public const string KeyMatchBonusCollectSome = "KeyMatchBonusCollectSome";
        public const string KeyMatchBonusBossFightSome = "KeyMatchBonusBossFightSome";
        public const string KeyMatchBonusDefeatDragonsSome = "KeyMatchBonusDefeatDragonsSome";
        public const string KeyMatchBonusDiggingSome = "KeyMatchBonusDiggingSome";
        public const string KeyMatchBonusFeedDragonlingsSome = "KeyMatchBonusFeedDragonlingsSome";
        public const string KeyMatchBonusHatchDragonlingEggsSome = "KeyMatchBonusHatchDragonlingEggsSome";
        public const string KeyMatchBonusLostDragonlingsSome = "KeyMatchBonusLostDragonlingsSome";
        public const string KeyMatchBonusPrisonSome = "KeyMatchBonusPrisonSome";
        public const string KeyMatchCapturedDragonlingSome = "KeyMatchCapturedDragonlingSome";

        /// <summary>
        /// Daily event popups come in Complete, Rewards and Tutorial groups. Complete and Rewards
        /// each have title, message and one button key, and Tutorial has title and text.
        /// </summary>
        public const string KeyPopupDailyEventCompleteTitle = "KeyPopupDailyEventCompleteTitle";
        public const string KeyPopupDailyEventCompleteMessage = "KeyPopupDailyEventCompleteMessage";
        public const string KeyPopupDailyEventCompleteButtonOk = "KeyPopupDailyEventCompleteButtonOk";

        public const string KeyPopupDailyEventRewardsTitle = "KeyPopupDailyEventRewardsTitle";
        public const string KeyPopupDailyEventRewardsMessage = "KeyPopupDailyEventRewardsMessage";
        public const string KeyPopupDailyEventRewardsButtonClaim = "KeyPopupDailyEventRewardsButtonClaim";

        public const string KeyPopupDailyEventTutorialTitle = "KeyPopupDailyEventTutorialTitle";
        public const string KeyPopupDailyEventTutorialText = "KeyPopupDailyEventTutorialText";

        /// <summary>
        /// Most notification keys end in a number. HaveNotPlayFewDays exists bare and with 1 and 3.
        /// PackagedDeal and DailyEvent each have exactly three keys, with the suffixes 1, 3 and 12.
        /// </summary>
        public const string KeyNotificationEnergyRefilled = "KeyNotificationEnergyRefilled";
        public const string KeyNotificationHaveNotPlayFewDays = "KeyNotificationHaveNotPlayFewDays";
        public const string KeyNotificationHaveNotPlayFewDays1 = "KeyNotificationHaveNotPlayFewDays1";
        public const string KeyNotificationHaveNotPlayFewDays3 = "KeyNotificationHaveNotPlayFewDays3";
        public const string KeyNotificationPackagedDeal1 = "KeyNotificationPackagedDeal1";
        public const string KeyNotificationPackagedDeal3 = "KeyNotificationPackagedDeal3";
        public const string KeyNotificationPackagedDeal12 = "KeyNotificationPackagedDeal12";
        public const string KeyNotificationDailyEvent1 = "KeyNotificationDailyEvent1";
        public const string KeyNotificationDailyEvent3 = "KeyNotificationDailyEvent3";
        public const string KeyNotificationDailyEvent12 = "KeyNotificationDailyEvent12";

        /// <summary>
        /// There are thirteen avatar frame keys, each KeyAvatarFrame plus a single name part, for
        /// example KeyAvatarFrameOldWood.
        /// </summary>
        public const string KeyAvatarFrameIvy = "KeyAvatarFrameIvy";
        public const string KeyAvatarFrameSea = "KeyAvatarFrameSea";
        public const string KeyAvatarFrameDragon = "KeyAvatarFrameDragon";
        public const string KeyAvatarFrameFlame = "KeyAvatarFrameFlame";
        public const string KeyAvatarFrameIce = "KeyAvatarFrameIce";
        public const string KeyAvatarFrameOak = "KeyAvatarFrameOak";
        public const string KeyAvatarFrameOldWood = "KeyAvatarFrameOldWood";
        public const string KeyAvatarFrameFishes = "KeyAvatarFrameFishes";
        public const string KeyAvatarFrameBat = "KeyAvatarFrameBat";
        public const string KeyAvatarFrameTropic = "KeyAvatarFrameTropic";
        public const string KeyAvatarFrameHorns = "KeyAvatarFrameHorns";
        public const string KeyAvatarFrameMaya = "KeyAvatarFrameMaya";
        public const string KeyAvatarFrameEgypt = "KeyAvatarFrameEgypt";

        public const string KeyAvatarTextName = "KeyAvatarTextName";

        /// <summary>
        /// The profile popup has title, frames and boosts keys, and all three share the
        /// KeyPopupProfile prefix.
        /// </summary>
        public const string KeyPopupProfileTitle = "KeyPopupProfileTitle";
        public const string KeyPopupProfileFrames = "KeyPopupProfileFrames";
        public const string KeyPopupProfileBoosts = "KeyPopupProfileBoosts";
    }
}
