/*
 * Decides when to offer the no-ads popup on the map and keeps a one-day discount state that goes
 * with it. A single instance is created on first access and kept across scene loads. Init loads
 * stored data, restores popup progress from PlayerPrefs and listens for banner ad changes.
 * ShowPopupAd checks eligibility, picks the first or a repeat popup by max opened level, starts
 * the discount and raises AdStateChange. If another popup is open, showing waits until UIManager
 * reports a closed popup. The discount state goes to a JSON file through the DataStorageProvider
 * overrides, while popup progress goes to PlayerPrefs.
 */
using System;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Buttons;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Interfaces;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Settings;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Map.Manager
{
    class AdMapManager : DataStorageProvider
    {
        #region Fields

        //Constanrs for Player Prefs
        private const string JsonStringAdvertismentState = "active_ad_state";
        /// <summary>
        /// PlayerPrefs keys for popup progress. They are written by SaveShowLevel and read by
        /// LoadShowLevel, separately from the JSON file.
        /// </summary>
        private const string MaxShowPopupLevel = "maxShowPopupLevel";
        private const string ShowFirstPopupAd = "showFirstPopupAd";
        private const string ButtonNoAdsName = "ButtonNoAds";
        /// <summary>
        /// Both values start as false and 0 and stay so until LoadShowLevel finds the keys.
        /// _lastShowLevel stops a repeat popup from firing twice for the same level.
        /// </summary>
        private bool _wasFirstPopupShown;
        private int _lastShowLevel;
        
        private ButtonNoAds _buttonNoAds;

        private static AdMapManager _instance;

        #endregion

        /// <summary>
        /// Guards the double-checked creation in Instance.
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>
        /// Raised after a discount starts and after every banner ad state change.
        /// </summary>
        public event Action AdStateChange;

        #region Properties

        public bool IsNeedShowPopup
        {
            get
            {
                 
                // A popup is wanted only when purchases are available and no ad type, including
                // All, is turned off. The level-based platform check then has the final say.
                if (PurchaseStorage.Instance.PurchasesAvailable() &&
                    !UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.All) &&
                    !UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.Banner) &&
                    !UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.FullScreen) &&
                    !UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.Video))
                {
                    return UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance
                        .NeedShowAdDependingOnLevel();
                }

                return false;
            }
        }

        public ButtonNoAds ButtonNoAds
        {
            get
            {
                // The button is looked up by name once and cached.
                if (_buttonNoAds == null)
                {
                    _buttonNoAds = GameObject.Find(ButtonNoAdsName).GetComponent<ButtonNoAds>();
                }
                return _buttonNoAds;
            }
        }

        public AdvertismentState State { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Init must run before the popup methods, since it loads popup progress. The subscription
        /// made here is removed in OnDestroy.
        /// </summary>
        public void Init()
        {
            Initialize();

            LoadShowLevel();

            UserStorage.Instance.BannerAdsStateChanged += ChangeAdvertismentState;
        }


        private GameObject ButtonAdIcon
        {
            get
            {
                if (ButtonNoAds == null)
                    return null;
                return ButtonNoAds.GetIcon();
            }
        }

        /// <summary>
        /// The handler detaches itself, so each popup instance is unsubscribed once after it
        /// closes.
        /// </summary>
        private void OnPopupNoAdClose(object sender, EventArgs args)
        {
            PlayAnimationButton(false);

            PopupNoAds popupNoAdsSender = sender as PopupNoAds;
            if (popupNoAdsSender != null)
            {
                popupNoAdsSender.BeforeClosePopup -= OnPopupNoAdClose;
            }
        }

        private void PlayAnimationButton(bool isShow)
        {
            if (ButtonNoAds != null)
            {
                if (isShow)
                    ButtonNoAds.PlayAnimationShow();
                else
                    ButtonNoAds.PlayAnimationHide();
            }
        }

        public void ShowPopupAd()
        {
            if(IsNeedShowPopup == false)
                return;
            // ShowFirstAdPopup and ShowNextAdPopup need opposite values of _wasFirstPopupShown, so
            // at most one matches. A match starts the discount before any popup appears.
            if (ShowFirstAdPopup() || ShowNextAdPopup())
            {
                // With another popup on top, showing waits for PopupClosed. ShowPopup ignores the
                // element type it gets and unsubscribes itself, so it runs only once.
                if(UIManager.Instance.GetTopPopup() != null)
                    UIManager.Instance.PopupClosed += ShowPopup;
                else
                    ShowPopup(UIElementType.PopupNoAds);
            }
        }

        private void ShowPopup(UIElementType uiElementType)
        {
            PlayAnimationButton(true);
            var popupNoAds = UIManager.Instance.CreateNewUIElement<PopupNoAds>(UIElementType.PopupNoAds, true, false);
            popupNoAds.BeforeClosePopup += OnPopupNoAdClose;
            // The first argument is true only for the first popup. The flag is set right after,
            // then both values are written to PlayerPrefs.
            popupNoAds.Initialize(!_wasFirstPopupShown, ButtonAdIcon, false);
            if (!_wasFirstPopupShown)
            {
                _wasFirstPopupShown = true;
            }
            SaveShowLevel();
            UIManager.Instance.PopupClosed -= ShowPopup;
        }

        /// <summary>
        /// Opens the popup on demand, with no eligibility check, no discount and no saved progress.
        /// The first argument is true below level 15: level 14 gives true, level 15 gives false.
        /// </summary>
        public void OpenPopupAd()
        {
            PlayAnimationButton(true);
            int level = LevelsStorage.Instance.MaxOpenedLevel;
            var popupNoAds = UIManager.Instance.CreateNewUIElement<PopupNoAds>(UIElementType.PopupNoAds, true, false);
            popupNoAds.BeforeClosePopup += OnPopupNoAdClose;
            popupNoAds.Initialize(level < 15 , ButtonAdIcon, true);
        }

        /// <summary>
        /// True only when the platform's level check passes and BannerAdsRemoved holds true.
        /// </summary>
        public bool NeedShowBaner()
        {
            if (UnitySingleton<Assets.Scripts.PlatformServices.PlatformServices>.Instance
                        .NeedShowAdDependingOnLevel() && UserStorage.Instance.BannerAdsRemoved.Value)
                return true;
            return false;
        }

        private bool ShowFirstAdPopup()
        {
            if (_wasFirstPopupShown)
            {
                return false;
            }

            int level = LevelsStorage.Instance.MaxOpenedLevel;
            // For example, a player whose max opened level is 12 or higher and has never seen the
            // popup gets it, with a discount.
            if (level >= 12)
            {
                StartDiscountForAd();
                return true;
            }

            return false;
        }

        private bool ShowNextAdPopup()
        {
            if (!_wasFirstPopupShown)
                return false;
            int level = LevelsStorage.Instance.MaxOpenedLevel;
            // Repeat popups come at level 12 and every 15 levels after it. For level 27, (27 - 12)
            // % 15 is 0, so it matches. For level 20, the result is 8, so it does not.
            if (level == 12 || ((level - 12)%15 == 0))
            {
                // Compared with the level restored from PlayerPrefs, so a popup already shown for
                // this level is skipped after a restart too. _lastShowLevel is written to
                // PlayerPrefs only when ShowPopup runs.
                if (level != _lastShowLevel)
                {
                    StartDiscountForAd();
                    _lastShowLevel = level;
                    return true;
                }
            }
            return false;
        }

        private void StartDiscountForAd()
        {
            // The discount runs for 24 hours from the current local time.
            State = new AdvertismentState()
            {
                ActiveTime = new TimeInterval(DateTime.Now, DateTime.Now + TimeSpan.FromDays(1))
            };
            // The discount is saved before listeners are told, so handlers of AdStateChange see
            // the saved state.
            Save();
            OnAdStateChange();
        }

        private void SaveShowLevel()
        {
            PlayerPrefs.SetInt(MaxShowPopupLevel, _lastShowLevel);
            PlayerPrefs.SetInt(ShowFirstPopupAd, _wasFirstPopupShown ? 1 : 0);
            PlayerPrefs.Save();
        }
        
        private void LoadShowLevel()
        {
            // When the keys are missing, the defaults of 0 and false are kept.
            if (PlayerPrefs.HasKey(MaxShowPopupLevel))
            {
                _lastShowLevel = PlayerPrefs.GetInt(MaxShowPopupLevel, 0);
            }

            if (PlayerPrefs.HasKey(ShowFirstPopupAd))
            {
                _wasFirstPopupShown = PlayerPrefs.GetInt(ShowFirstPopupAd) == 1;
            }
        }

        #endregion

        #region Singleton

        public static AdMapManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockObject)
                    {
                        if (_instance == null)
                        {
                            // AddComponent runs Awake at once. Because _instance is still null
                            // then, Awake keeps this object, marks it DontDestroyOnLoad and
                            // assigns _instance.
                            var singleton = new GameObject("Singleton: " + typeof(AdMapManager));
                            _instance = singleton.AddComponent<AdMapManager>();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Awake in Unity Engine. This method do work only if game started.
        /// </summary>
        private void Awake()
        {
            // A second AdMapManager destroys its own GameObject, so only the first one survives.
            if (_instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = GetComponent<AdMapManager>();

                DontDestroyOnLoad(gameObject);

                LateAwake();
            }
        }

        private void LateAwake()
        {

        }

        #endregion

        #region DataStorageProvider

        protected override string StorageFilePath
        {
            // The discount state is stored at this path under the application's storage folder.
            get { return AppSettings.StorageDataPath + "/Cache/Setting/Ad_Settings.dat"; }
        }

        protected override JSONObject GetState()
        {
            JSONObject result = new JSONObject(JSONObject.Type.OBJECT);

            // With no State, an empty object is written. RestoreState then leaves State unchanged,
            // because the key is absent.
            if (State != null)
            {
                result.AddField(JsonStringAdvertismentState, State.ConvertToJSON());
            }


            return result;
        }

        protected override void RestoreState(JSONObject data)
        {
            if (data[JsonStringAdvertismentState] != null)
            {
                State = new AdvertismentState(data[JsonStringAdvertismentState]);
            }
        }
        #endregion

        /// <summary>
        /// When a popup is no longer wanted, the stored discount is cleared and saved. Listeners
        /// are told either way.
        /// </summary>
        private void ChangeAdvertismentState()
        {
            if (IsNeedShowPopup==false)
            {                
                State = null;                
                Save();
            }                
            OnAdStateChange();
        }

        /// <summary>
        /// The null check stops invoking the event when nobody has subscribed.
        /// </summary>
        protected virtual void OnAdStateChange()
        {
            if (AdStateChange != null)
                AdStateChange();
        }

        void OnDestroy()
        {
            UserStorage.Instance.BannerAdsStateChanged -= ChangeAdvertismentState;
        }


        /// <summary>
        /// Only ActiveTime goes into the JSON, under active_ad_time, nested inside the manager's
        /// own state object.
        /// </summary>
        internal class AdvertismentState: IJSONSupported
        {
            private const string JsonStringActiveAdTime = "active_ad_time";
            private const string JsonStringActiveAdState = "active_ad_state";

            private JSONObject jSONObject;

            public AdvertismentState()
            {
                
            }

            public AdvertismentState(JSONObject data)
            {
                InitFromJSON(data);
            }

            public TimeInterval ActiveTime { get; set; }

            public JSONObject ConvertToJSON()
            {
                JSONObject result = new JSONObject();

                result.AddField(JsonStringActiveAdTime, ActiveTime.ConvertToJSON());

                return result;
            }

            public bool InitFromJSON(JSONObject data)
            {
                // Always reports success. ActiveTime is built from whatever sits under
                // active_ad_time.
                ActiveTime = new TimeInterval(data[JsonStringActiveAdTime]);
                return true;
            }
        }
    }
}
