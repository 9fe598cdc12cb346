using System;
using Assets.Scripts.Configuration;
using Assets.Scripts.Server.SynchronizedValues;
using Assets.Scripts.Shared.Storage;

namespace Assets.Scripts.Progress.User
{
    /// <summary>
    /// The player's own state: energy, gems, X-coins, money spent, ad removal, name, e-mail,
    /// gender and avatar, kept in the user file. A change of energy or of a currency is written at
    /// once and announced by its event; the profile fields are written by Save.
    /// </summary>
    public class UserStorage
    {
        #region Constants

        /// <summary>
        /// The name a player has until they enter one.
        /// </summary>
        private const string DefaultUserName = "Your name";

        #endregion

        #region Fields

        private string _userName;
        private string _userEmail;
        private string _userAvatar;
        private PlayerGenderType _gender;

        #endregion

        #region Events

        public event Action EnergyChanged;
        public event Action GemsChanged;
        public event Action XCoinsChanged;
        public event Action BannerAdsStateChanged;
        public event Action UserNameChanged;
        public event Action UserEmailChanged;
        public event Action UserAvatarChanged;
        public event Action GenderChanged;

        #endregion

        #region singleton realization

        private UserStorage()
        {
        }

        private static UserStorage _instance;

        public static UserStorage Instance
        {
            get { return _instance ?? (_instance = new UserStorage()); }
        }

        #endregion singleton realization

        #region Properties

        public SynchronizedIntValue Energy { get; private set; }

        public SynchronizedIntValue Gems { get; private set; }

        public SynchronizedIntValue XCoins { get; private set; }

        /// <summary>
        /// Real money the player has paid, in dollars.
        /// </summary>
        public SynchronizedFloatValue MoneySpent { get; private set; }

        /// <summary>
        /// True once the player has bought the removal of banner ads (or of all ads).
        /// </summary>
        public SynchronizedBoolValue BannerAdsRemoved { get; private set; }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                Raise(UserNameChanged);
            }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set
            {
                _userEmail = value;
                Raise(UserEmailChanged);
            }
        }

        /// <summary>
        /// Texture name of the avatar the player chose; empty while the default one is shown.
        /// </summary>
        public string UserAvatar
        {
            get { return _userAvatar; }
            set
            {
                _userAvatar = value;
                Raise(UserAvatarChanged);
            }
        }

        /// <summary>
        /// Name of the avatar frame; null until the player has one.
        /// </summary>
        public string FrameAvatar { get; set; }

        public PlayerGenderType Gender
        {
            get { return _gender; }
            set
            {
                _gender = value;
                Raise(GenderChanged);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the stored state; a fresh install starts with full energy, no gems and no
        /// X-coins. Energy that came back while the game was closed is added by the restore timer.
        /// </summary>
        public void Initialize()
        {
            var file = UserFile.Current;

            Energy = LoadIntValue(PlayerPrefsKeys.UserEnergy, PlayerPrefsKeys.UserEnergyDifference, EnergyRestoreTimer.MaxEnergy);
            Gems = LoadIntValue(PlayerPrefsKeys.UserGems, PlayerPrefsKeys.UserGemsDifference, 0);
            XCoins = LoadIntValue(PlayerPrefsKeys.UserXCoins, PlayerPrefsKeys.UserXCoinsDifference, 0);
            MoneySpent = new SynchronizedFloatValue(file.GetFloat(PlayerPrefsKeys.UserMoneySpent, 0f),
                file.GetFloat(PlayerPrefsKeys.UserMoneySpentDifference, 0f));
            BannerAdsRemoved = new SynchronizedBoolValue(IsBannerAdsRemovalStored());

            Energy.Changed += OnEnergyChanged;
            Gems.Changed += OnGemsChanged;
            XCoins.Changed += OnXCoinsChanged;
            MoneySpent.Changed += Save;

            _userName = file.GetString(PlayerPrefsKeys.UserName, DefaultUserName);
            _userEmail = file.GetString(PlayerPrefsKeys.UserEmail, string.Empty);
            _userAvatar = file.GetString(PlayerPrefsKeys.UserAvatar, string.Empty);
            _gender = (PlayerGenderType) file.GetInt(PlayerPrefsKeys.UserGender, (int) PlayerGenderType.Male);
            FrameAvatar = file.GetString(PlayerPrefsKeys.FrameAvatar, null);

            EnergyRestoreTimer.Instance.Initialize();
        }

        /// <summary>
        /// Writes the whole state to the user file.
        /// </summary>
        public void Save()
        {
            var file = UserFile.Current;

            SaveIntValue(Energy, PlayerPrefsKeys.UserEnergy, PlayerPrefsKeys.UserEnergyDifference);
            SaveIntValue(Gems, PlayerPrefsKeys.UserGems, PlayerPrefsKeys.UserGemsDifference);
            SaveIntValue(XCoins, PlayerPrefsKeys.UserXCoins, PlayerPrefsKeys.UserXCoinsDifference);
            file.SetFloat(PlayerPrefsKeys.UserMoneySpent, MoneySpent.SynchronizedValue);
            file.SetFloat(PlayerPrefsKeys.UserMoneySpentDifference, MoneySpent.DifferenceValue);

            file.SetString(PlayerPrefsKeys.UserName, _userName);
            file.SetString(PlayerPrefsKeys.UserEmail, _userEmail);
            file.SetString(PlayerPrefsKeys.UserAvatar, _userAvatar);
            file.SetInt(PlayerPrefsKeys.UserGender, (int) _gender);
            if (FrameAvatar != null)
            {
                file.SetString(PlayerPrefsKeys.FrameAvatar, FrameAvatar);
            }

            file.Save();
        }

        /// <summary>
        /// Adds delta energy, or takes it away when negative, as starting a level (-1) or winning
        /// it (+1) does. When energy falls below full, the countdown to the next point starts.
        /// </summary>
        public void ModifyEnergy(int delta)
        {
            var wasFull = Energy.TotalValue >= EnergyRestoreTimer.MaxEnergy;
            Energy.Modify(delta);
            if (wasFull && Energy.TotalValue < EnergyRestoreTimer.MaxEnergy)
            {
                EnergyRestoreTimer.Instance.StartCountdown();
            }
        }

        /// <summary>
        /// Gives energy back, as a refill or a watched video does; restartTimer starts the
        /// countdown to the next point anew.
        /// </summary>
        public void RestoreEnergy(int amount, bool restartTimer)
        {
            Energy.Modify(amount);
            if (restartTimer)
            {
                EnergyRestoreTimer.Instance.StartCountdown();
            }
        }

        public void ModifyGemValue(int delta)
        {
            Gems.Modify(delta);
        }

        public void ModifyXCoinsValue(int delta)
        {
            XCoins.Modify(delta);
        }

        public void ModifyMoneySpentValue(float delta)
        {
            MoneySpent.Modify(delta);
        }

        /// <summary>
        /// The platform calls this when the ads state changes: the stored ad removal is read
        /// again and the listeners lay out their banner space anew.
        /// </summary>
        public void OnBannerAdsStateChanged()
        {
            BannerAdsRemoved.Synchronize(IsBannerAdsRemovalStored());
            Raise(BannerAdsStateChanged);
        }

        #endregion

        #region Private Methods

        private static SynchronizedIntValue LoadIntValue(string key, string differenceKey, int defaultValue)
        {
            return new SynchronizedIntValue(UserFile.Current.GetInt(key, defaultValue), UserFile.Current.GetInt(differenceKey, 0));
        }

        private static void SaveIntValue(SynchronizedIntValue value, string key, string differenceKey)
        {
            UserFile.Current.SetInt(key, value.SynchronizedValue);
            UserFile.Current.SetInt(differenceKey, value.DifferenceValue);
        }

        /// <summary>
        /// The no-ads purchases are kept by the platform services under these keys, 1 once bought.
        /// </summary>
        private static bool IsBannerAdsRemovalStored()
        {
            return UserFile.Current.GetInt(PlayerPrefsKeys.NoAllAdsKey, 0) == 1 ||
                   UserFile.Current.GetInt(PlayerPrefsKeys.NoBannerAdsKey, 0) == 1;
        }

        private void OnEnergyChanged()
        {
            Save();
            Raise(EnergyChanged);
        }

        private void OnGemsChanged()
        {
            Save();
            Raise(GemsChanged);
        }

        private void OnXCoinsChanged()
        {
            Save();
            Raise(XCoinsChanged);
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
