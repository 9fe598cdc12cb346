/*
 * Gathers the string keys for player progress, currencies, settings, ad flags, launch counters and
 * session tracking in one place, so every reader and writer uses the same spelling.
 */
namespace Assets.Scripts.Configuration
{
    internal class PlayerPrefsKeys
    {
	    /// <summary>
	    /// These are const, so their text is copied into the calling code at compile time; changing
	    /// a value needs callers rebuilt, and lookups with the new text will not match entries
	    /// written under the old one.
	    /// </summary>
	    public const string LastCompletedLevel = "lnumber";
		public const string LastRateItShowLevel = "lastRateItShowLevel";
        /// <summary>
        /// The three level templates carry a {0} composite-format placeholder, so formatting one
        /// gives a separate key per value, e.g. LevelStarsTemplate formatted with 12 gives
        /// lt_stars_12.
        /// </summary>
        public const string LevelStarsTemplate = "lt_stars_{0}";
        public const string LevelScoreTemplate = "lt_points_{0}";
        public const string LevelHashTemplate = "lt_hash_{0}";
        public const string LastLevelsUpdateVersion = "last_levels_update_version";
		public const string UserEnergy = "energy";
		/// <summary>
		/// Several values come in pairs, a base key and a matching _difference key, and each names
		/// its own separate entry.
		/// </summary>
		public const string UserEnergyDifference = "energy_difference";
		public const string UserEnergyTimer = "energy_time";
		public const string UserGems = "gems";
		public const string UserGemsDifference = "gems_difference";
		public const string UserXCoins = "x-coins";
		public const string UserXCoinsDifference = "x-coins_difference";
		public const string UserMoneySpent = "money_spent";
		public const string UserMoneySpentDifference = "money_spent_difference";
		public const string UserGender = "Gender";
		public const string UserName = "NickName";
		public const string UserEmail = "NickEmail";
		public const string UserAvatar = "UserAvatar";
		public const string FrameAvatar = "FrameAvatar";
		public const string Sounds = "SoundStatusKey";
		public const string Music = "MusicStatusKey";
    	public const string Rate = "rate_it_key";
		public const string PopupFaceBook = "show_Popup_FaceBook";
		public const string UserPlayTime = "UserPlayTimeStatusKey";
		public const string PopupWinCount = "show_share_PopupWinCount";
		public const string LevelCount = "LevelCount";
        public const string LastAppVerstion = "version";
		public const string ServerTimeDifference = "server_time";
		public const string ServerTimeChanged = "is_server_time_changed";
		public const string ServerToolsStorageKey = "server_tools";
		public const string FirstLoginHappened = "first_login_happened";
		public const string LevelCompleteCounterKey = "level_complete_counter";
		public const string LevelFailCounterKey = "level_fail_counter";
		public const string LevelAttemptCounterKey = "level_attempt_counter";
		public const string NoAllAdsKey = "no_all_ads";
		public const string NoVideoAdsKey = "no_video_ads";
		public const string NoBannerAdsKey = "no_banner_ads";
		public const string NoFullScreenAdsKey = "no_full_screen_ads";
		public const string AdsStateKey = "ads_state";
		public const string CountryKey = "country";
		/// <summary>
		/// The keys from here to session_number and the ps_ prefixed pair below are distinct
		/// strings, so the two sets of last-level values never overwrite each other.
		/// </summary>
		public const string InfinarioFirstSession = "infinario_first_session";
		public const string InfinarioLastPlayedLevel = "last_played_level";
		public const string InfinarioLastLevelFailsCount = "last_level_fails_count";
		public const string InfinarioSessionNumber = "session_number";
		public const string LastPlayedLevel = "ps_last_played_level";
		public const string LastLevelFailsCount = "ps_last_level_fails_count";
		public const string FirstLaunchKey = "first_launch";
		public const string SecondLaunchKey = "second_launch";
		public const string LaunchCounterKey = "launch_counter";
		public const string RateCounter = "rate_counter";
		public const string Language = "language";
		public const string ShufflingIconsKey = "shuffling_icons_key";
		public const string LastVideoAdContinueDate = "last_video_ad_continue_date";
		public const string RecoveryAmountInLastPeriodKey = "recovery_amount_in_last_period";
		public const string DailyEventTutorialShowKey = "daily_event_tutorial_shown";
		public const string HolidayDealBought = "holiday_deal_bought";
		public const string EasterDealBought = "easter_deal_bought";
    }
}
