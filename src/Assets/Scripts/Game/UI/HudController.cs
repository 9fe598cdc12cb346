/*
 * Drives the in-game heads-up display. It shows moves, energy, dragon damage, score progress and
 * stars, picks the dragon and player avatars, and enables or disables the pause, buy-moves and
 * boost buttons. Initialize must run first: it stores the level number and type, caches the
 * animators, HUD camera and boosts panel, and subscribes to scorer, localization, login, avatar,
 * purchase and popup events. OnDestroy removes those external subscriptions. During play, game
 * code pushes values through the Update methods, which forward them to label and bar widgets and
 * switch warning animations at fixed thresholds. Tutorial code reads screen-space locations of HUD
 * parts through GetElementRect and GetElementPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI.HudElements;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.PubNative;
using Assets.Scripts.PubNative.View;
using Assets.Scripts.Server;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.LevelTarget;


namespace Assets.Scripts.Game.UI
{
    public class HudController : MonoBehaviour
    {
        #region const

        /// <summary>
        /// Clip name that UpdateStars plays on the Animation component of the newest active star.
        /// </summary>
        private const string _StarUI_ScaleAnimation = "StarUI_ScaleAnimation";
        
        /// <summary>
        /// Moves count at or below which UpdateMoves enables the moves warning animator, so 5 turns
        /// it on and 6 turns it off.
        /// </summary>
        private const int _criticalMovesValue = 5;

        /// <summary>
        /// Energy at or below which UpdateEnergyBar sets the CriticalHealth flag, so 20 turns it on
        /// and 21 turns it off.
        /// </summary>
        private const int _criticalHealthValue = 20;

        #endregion
        #region SerializeFields

        [SerializeField]
        private UIButton _pauseButton;
        [SerializeField]
        private UIButton _getMovesButton;

        [SerializeField]
        private EnergyBar _energyBar;

        [SerializeField]
        private UISprite _levelTargetLogo;

        [SerializeField]
        private LabelElement _damage;

        [SerializeField]
        private LabelElement _currentScores;

        [SerializeField]
        private LabelElement _moves;

        [SerializeField]
        private UISprite _movesInfinitySprite;

        /// <summary>
        /// SetStarPosition and the scorer's thresholds address indices 0 to 2; UpdateStars indexes
        /// by star count.
        /// </summary>
        [SerializeField]
        private UISprite[] _stars;

        /// <summary>
        /// Parallel to _stars: the effect at a star's index is activated when that star is reached.
        /// </summary>
        [SerializeField]
        private GameObject[] _starsDestroyEffect;

        [SerializeField]
        private UISprite _background;

        [SerializeField]
        private UISprite _dragonAvatar;

        [SerializeField]
        private UITexture _playerAvatar;
        [SerializeField]
        private UITexture _playerAvatarFacebook;
        [SerializeField] private HudTimer _timer;
        [SerializeField]
        private GameObject _timerContent;
        [SerializeField]
        private GameObject _movesContent;
        [SerializeField]
        private GameObject _levelTargetPosition;
        /// <summary>
        /// Score progress bar whose value is the current score divided by the third-star score.
        /// </summary>
        [SerializeField]
        private UISlider _progressPosition;
        [SerializeField]
        private ParticleSystem _jewelCrazeEffect;
        [SerializeField]
        private ParticleSystem _playerHitEffect;
        [SerializeField]
        private UILabel _labelMovies;
        [SerializeField]
        private PubNativeHudView _pubNativeAdView;
        /// <summary>
        /// Their enabled state follows PlatformBuildSettings.Current.IsCrysmass and is set once in
        /// Initialize.
        /// </summary>
        [SerializeField]
        [Header("Crysmass")]
        protected UISprite[] crysmassprites;

        #endregion

        #region private fields

        /// <summary>
        /// DisableCriticalAnimations clears this flag and no code here sets it back, so afterwards
        /// UpdateMoves and UpdateEnergyBar leave both warning animations alone.
        /// </summary>
        private bool _criticalAnimationsEnabled = true;

        /// <summary>
        /// Third-star score, cached in Initialize; the progress slider reaches 1 at this score.
        /// </summary>
        private int lastStarScore;
        /// <summary>
        /// The animators, camera and panel are assigned only in Initialize and are null before it
        /// runs.
        /// </summary>
        private Animator _movesAnimator;
        private Animator _healthAnimator;
        private Camera _hudCamera;
        private GameBoostsPanel _boostsPanel;

        /// <summary>
        /// Compared with GlobalInfo.Instance.LimitedMovesLevel: below it, moves are unlimited and
        /// the buy-moves button stays hidden and disabled.
        /// </summary>
        private int _levelToStart;

        #endregion

        /// <summary>
        /// UpdateDamage reads this to decide whether to hide the dragon avatar when damage is zero.
        /// </summary>
        private LevelTargetEnum _levelType;

        #region properties

        /// <summary>
        /// Assigned by addLevelTargetBar; the Target cases of the tutorial lookups read its
        /// transform, so they need that call to have run.
        /// </summary>
        public LevelTargetBar LevelTargetBar { get; set; }

        public GameObject MovesContent
        {
            get
            {
                return _movesContent;
            }
            private set
            {
                _movesContent = value;
            }
        }

        public ParticleSystem JewelCrazeEffect
        {
            get
            {
                return _jewelCrazeEffect;
            }
            private set
            {
                _jewelCrazeEffect = value;
            }
        }

        public ParticleSystem PlayerHitEffect
        {
            get
            {
                return _playerHitEffect;
            }
            private set
            {
                _jewelCrazeEffect = value;
            }
        }

        public HudTimer Timer
        {
            get
            {
                return _timer;
            }
        }

        public Vector3 TargetLogoPosition
        {
            get
            {
                return _levelTargetLogo.transform.position;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Handles LocalizationManager.LanguageChanged; Initialize also calls it once so the label
        /// is filled at start.
        /// </summary>
        private void OnLanguageChanged()
        {
            _labelMovies.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("GameKeyMoviesLabel");
        }

        /// <summary>
        /// Init resets the bar's stored energy to 0, so the following UpdateView(maxEnergy) counts
        /// as a rise and fills the bar at once instead of animating a drop.
        /// </summary>
        public void InitEnergyBar(int maxEnergy)
        {
            _energyBar.Init(maxEnergy);
            _energyBar.UpdateView(maxEnergy);
        }

        /// <summary>
        /// While critical animations are enabled, the health flag is written on every call, not
        /// only when the value crosses the threshold.
        /// </summary>
        public void UpdateEnergyBar(int value)
        {
            if (_criticalAnimationsEnabled)
            {
                if (value <= _criticalHealthValue)
                {
                    SetCriticalHealthAnimationEnable(true);
                }
                else
                {
                    SetCriticalHealthAnimationEnable(false);
                }
            }
            _energyBar.UpdateView(value);

        }

        public void PlayHitEffect()
        {
            StartCoroutine(HitEffectCoroutine());
        }

        /// <summary>
        /// Sets the Hit bool for 0.1 seconds and then clears it, so the animator sees a short
        /// pulse; the particle effect is skipped when none is assigned.
        /// </summary>
        private IEnumerator HitEffectCoroutine()
        {
            if (_playerHitEffect != null)
            {
                _playerHitEffect.gameObject.SetActive(true);
                _playerHitEffect.Play();
            }
            _healthAnimator.SetBool("Hit", true);
            yield return new WaitForSeconds(.1f);
            _healthAnimator.SetBool("Hit", false);
        }

        /// <summary>
        /// Any positive damage shows the dragon avatar. At zero, the avatar is hidden only on
        /// CapturedDragonling levels where CellSuperVisor reports that IsWithDragon does not take
        /// part; in every other case it keeps its current visibility.
        /// </summary>
        public void UpdateDamage(int value)
        {
            if (value > 0)
            {
                _dragonAvatar.gameObject.SetActive(true);
            }
            else
            {
                bool check = CellSuperVisor.CellSuperVisor.Instance.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithDragon);

                if (_levelType == LevelTargetEnum.CapturedDragonling && !check)
                {
                    _dragonAvatar.gameObject.SetActive(false);
                }
            }
            _damage.UpdateView(value);
        }

        /// <summary>
        /// Subscribed to Scorer.OnScoresChange in Initialize; the score drives both the label and
        /// the progress slider.
        /// </summary>
        public void UpdateCurrentScores(int value)
        {
            _currentScores.UpdateView(value);
            SetProgress(value);
        }

        public void UpdateMoves(int value)
        {
            if (_criticalAnimationsEnabled)
            {
                if (value <= _criticalMovesValue)
                {
                    SetCriticalMovesAnimationEnable(true);
                }
                else
                {
                    SetCriticalMovesAnimationEnable(false);
                }
            }
            _moves.UpdateView(value);
        }

        /// <summary>
        /// Forces both warnings off now, and the cleared flag keeps later updates from turning them
        /// back on.
        /// </summary>
        public void DisableCriticalAnimations()
        {
            _criticalAnimationsEnabled = false;
            SetCriticalMovesAnimationEnable(false);
            SetCriticalHealthAnimationEnable(false);
        }

        /// <summary>
        /// Acts only when the state changes. When it turns the animator off, it resets the label to
        /// white and scale 1, because a disabled Animator stops writing those values and the label
        /// would keep its last animated colour and size.
        /// </summary>
        private void SetCriticalMovesAnimationEnable(bool value)
        {
            if (_movesAnimator.enabled != value)
            {
                _movesAnimator.enabled = value;
                if (!value)
                {
                    var label = _moves.GetComponent<UILabel>();
                    label.color = Color.white;
                    label.transform.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Unlike moves, this drives an animator bool instead of enabling the component, so every
        /// call with false resets the label's colour and scale, including each update above the
        /// threshold.
        /// </summary>
        private void SetCriticalHealthAnimationEnable(bool value)
        {
            _healthAnimator.SetBool("CriticalHealth", value);
            if (!value)
            {
                var label = _energyBar.GetComponentInChildren<UILabel>();
                label.color = Color.white;
                label.transform.localScale = Vector3.one;
            }
        }

        public void UpdateLevelTargetLogo(string name)
        {
            _levelTargetLogo.spriteName = name;
        }

        /// <summary>
        /// Marks stars 0 to activeStarsAmount - 1 as active, then animates only the newest one and
        /// shows its destroy effect. For example, 2 marks indices 0 and 1 and animates index 1. The
        /// count must be between 1 and the lengths of both arrays.
        /// </summary>
        public void UpdateStars(int activeStarsAmount)
        {
            for (int i = 0; i < activeStarsAmount; i++)
            {
                _stars[i].spriteName = Strings.HudStarAciveName;
            }

            (_stars[activeStarsAmount - 1].GetComponent<Animation>()).Play(_StarUI_ScaleAnimation);
			_starsDestroyEffect[activeStarsAmount - 1].SetActive(true);
        }

        /// <summary>
        /// Maps a world point seen by one camera to the world point at the same viewport position
        /// in another camera.
        /// </summary>
        private Vector3 ConvertVectorBetweenCameras(Camera inCamera, Camera outCamera, Vector3 vector)
        {
            Vector3 vectorWire = inCamera.WorldToViewportPoint(vector);
            Vector3 vectorOut = outCamera.ViewportToWorldPoint(vectorWire);
            return vectorOut;
        }

        /// <summary>
        /// The sprite is chosen by location type; whether it is visible is decided by the dragon
        /// check in Initialize.
        /// </summary>
        public void UpdateDragonAvatar(WorldLocationType locationType, bool isDragons)
        {
            _dragonAvatar.spriteName = Strings.GetHudDragonSpriteName(locationType);
            _dragonAvatar.gameObject.SetActive(isDragons);
        }

        /// <summary>
        /// Shows the local avatar first, using the stored UserAvatar resource or the first default
        /// texture when none is set. When logged in, it asks the image cache for the user's
        /// Facebook picture. A cached texture replaces the local avatar at once; otherwise the
        /// local one stays until AvatarLoadingCallback swaps the picture in. It also handles
        /// login-state and avatar-change events.
        /// </summary>
        public void UpdatePlayerAvatar()
        {
            _playerAvatarFacebook.enabled = false;
            _playerAvatar.enabled = true;
            _playerAvatar.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar)
                ? Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar)
                : Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);
            if (ServerTools.Instance.IsLogged)
            {

                _playerAvatarFacebook.mainTexture = FacebookImageCacheManager.Instance.GetOrAddTextureForKey(ServerTools.Instance.User.Id, true, AvatarLoadingCallback);
                _playerAvatar.enabled = _playerAvatarFacebook.mainTexture == null;
                _playerAvatarFacebook.enabled = _playerAvatarFacebook.mainTexture != null;
            }
        }

        /// <summary>
        /// Unity's overloaded == treats a destroyed component as null, so a callback that arrives
        /// after this HUD is destroyed does nothing.
        /// </summary>
        private void AvatarLoadingCallback(Texture texture)
        {
            if (_playerAvatarFacebook != null)
            {
                _playerAvatarFacebook.mainTexture = texture;
                _playerAvatarFacebook.enabled = true;
                _playerAvatar.enabled = false;
            }
        }

        public void HideMovesContent()
        {
            _movesContent.SetActive(false);
        }

        public void HideTimerContent()
        {
            _timerContent.SetActive(false);
        }

        /// <summary>
        /// Loads the bar prefab for the given target type and parents the new instance under the
        /// _levelTargetPosition anchor. It then resets local position and scale so the bar sits
        /// exactly on the anchor whatever the prefab's own transform is.
        /// </summary>
        public void addLevelTargetBar(LevelTargetEnum target)
        {
			this.LevelTargetBar = (Instantiate (Resources.Load (Strings.GetHudTargetBarUri (target), typeof(LevelTargetBar))) as LevelTargetBar);
			this.LevelTargetBar.transform.parent = _levelTargetPosition.gameObject.transform;
			this.LevelTargetBar.transform.localPosition = Vector3.zero;
            this.LevelTargetBar.transform.localScale = Vector3.one;
			this.LevelTargetBar.name = "LevelTargetBar";
		}

        /// <summary>
        /// Order matters: the avatars and texts are set first. SetStarPosition and lastStarScore
        /// then read this level's star thresholds, and the animators and camera are cached before
        /// any later update or tutorial lookup uses them.
        /// </summary>
        public void Initialize(LevelData levelData)
        {
            var locationType = levelData.LocationType;
            _levelToStart = levelData.LevelNumber;
            _levelType = levelData.LevelType;
            bool isDragons = false;

            // The avatar shows when the PlayerDamage values of all dragons sum above zero; for
            // example, dragons with 0 and 3 give 3, so it is shown. When FindAll returns null, the
            // avatar stays hidden.
            var dragons = Helper.FindAll<GridElement>(levelData.GridElements, e => e.Type == ObjectTypeEnum.Dragon);
            if (dragons != null)
            {
                int bossDamage = 0;
                foreach (var dragon in dragons)
                {
                    bossDamage += (dragon.Info as DragonInfo).PlayerDamage;
                }
                isDragons = bossDamage > 0;
            }

            // Boss fights show the avatar whatever the dragon damage is.
            if (levelData.LevelType == LevelTargetEnum.BossFight)
            {  
                isDragons = true;
            }

            UpdateDragonAvatar(locationType, isDragons);

            UpdatePlayerAvatar();
            SetCrysmassView();
            _pauseButton.GetComponent<UIEventRaiser>().Click += ShowPausePopup;
            _getMovesButton.GetComponent<UIEventRaiser>().Click += ShowBuyEnergyPopup;

            UnitySingleton<LocalizationManager>.Instance.LanguageChanged += OnLanguageChanged;
            ServerTools.Instance.LoginStateChanged += UpdatePlayerAvatar;
            UserStorage.Instance.UserAvatarChanged += UserAvatarChanged;

            OnLanguageChanged();
            SubscribeScoresChange();
            SubscribeStarsChange();
            SetStarPosition();
            // Index 2 is the third star; SetProgress divides by this value.
            lastStarScore = Scorer<BaseGameObject>.Instance.ScoresForStars[2];
            _progressPosition.value = 0.0f;

            _movesAnimator = _moves.GetComponentInParent<Animator>();
            _healthAnimator = _energyBar.GetComponentInChildren<Animator>();
            _hudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
            _boostsPanel = FindObjectOfType<GameBoostsPanel>();

            // Below LimitedMovesLevel the moves counter and buy button are hidden and the infinity
            // sprite is shown. Otherwise the button follows the availability of the ContinueMoves
            // purchase and is re-checked on every PurchaseStorage update.
            if (_levelToStart < GlobalInfo.Instance.LimitedMovesLevel)
            {
                _getMovesButton.gameObject.SetActive(false);
                _moves.gameObject.SetActive(false);
                _movesInfinitySprite.gameObject.SetActive(true);
            } else
            {

                var purchase = PurchaseStorage.Instance.GetPurchase(PurchaseType.ContinueMoves);
                _getMovesButton.gameObject.SetActive(purchase != null && purchase.IsAvailable);
                PurchaseStorage.Instance.Updated += PurchaseStorage_Updated;
            }

            UpdatePubNativeView(levelData);
            UIManager.Instance.PopupOpened += UIManager_PopupOpened;
            UIManager.Instance.PopupClosed += UIManager_PopupClosed;
        }

        /// <summary>
        /// The ad is shown only when the level has no dragon dealing player damage, no captured
        /// dragonling and no boss, and platform services ask for a game-HUD ad on this level
        /// number.
        /// </summary>
        private void UpdatePubNativeView(LevelData levelData)
        {
            // Short-circuit evaluation means Info is cast to DragonInfo only for Dragon elements.
            var dragons = Helper.FindAll<GridElement>(levelData.GridElements, e => (e.Type == ObjectTypeEnum.Dragon && (e.Info as DragonInfo).PlayerDamage > 0)
            || e.Type == ObjectTypeEnum.CapturedDragonling 
            || e.Type == ObjectTypeEnum.Boss);
            
            if (dragons.Count == 0 && UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowPubNativeAd(PubNativeAdLocation.GameHud, levelData.LevelNumber))
            {
                _pubNativeAdView.gameObject.SetActive(true);
                _pubNativeAdView.Show();
            }
            else
            {
                _pubNativeAdView.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Re-evaluates the buy-moves button each time the purchase store refreshes.
        /// </summary>
        private void PurchaseStorage_Updated()
        {
            var purchase = PurchaseStorage.Instance.GetPurchase(PurchaseType.ContinueMoves);
            _getMovesButton.gameObject.SetActive(purchase != null && purchase.IsAvailable);
        }

        /// <summary>
        /// For example, 1500 points with the third star at 3000 sets the slider to 0.5.
        /// </summary>
        private void SetProgress(int value)
		{
			this._progressPosition.value = (float)value * 1.0f / lastStarScore;
        }

		/// <summary>
		/// Moves the parents of stars 1 and 2 along x in proportion to their thresholds, relative
		/// to star 3's scene position, and keeps y. For example, thresholds 1000, 2000 and 4000
		/// with star 3 at x 400 put star 1 at 100 and star 2 at 200.
		/// </summary>
		private void SetStarPosition ()
		{

			_stars [0].gameObject.transform.parent.localPosition = new Vector2 (_stars [2].gameObject.transform.parent.localPosition.x * (float)Scorer<BaseGameObject>.Instance.ScoresForStars [0] / ((float)Scorer<BaseGameObject>.Instance.ScoresForStars [2]), _stars [0].gameObject.transform.parent.localPosition.y);
			_stars [1].gameObject.transform.parent.localPosition = new Vector2 (_stars [2].gameObject.transform.parent.localPosition.x * (float)Scorer<BaseGameObject>.Instance.ScoresForStars [1] / ((float)Scorer<BaseGameObject>.Instance.ScoresForStars [2]), _stars [1].gameObject.transform.parent.localPosition.y);
		}

        /// <summary>
        /// Removes the singleton and scorer subscriptions made in Initialize so those events no
        /// longer keep references to this destroyed HUD.
        /// </summary>
        private void OnDestroy()
        {
            UserStorage.Instance.UserAvatarChanged -= UserAvatarChanged;
            ServerTools.Instance.LoginStateChanged -= UpdatePlayerAvatar;
            UnitySingleton<LocalizationManager>.Instance.LanguageChanged -= OnLanguageChanged;
            PurchaseStorage.Instance.Updated -= PurchaseStorage_Updated;
            UIManager.Instance.PopupOpened -= UIManager_PopupOpened;
            UIManager.Instance.PopupClosed -= UIManager_PopupClosed;
            UnSubscribeScoresChange();
            UnSubscribeStarsChange();
        }

        private void UserAvatarChanged()
        {
            UpdatePlayerAvatar();
        }

        private void SubscribeScoresChange()
        {
            Scorer<BaseGameObject>.Instance.OnScoresChange
                                  += UpdateCurrentScores;
        }

        private void UnSubscribeScoresChange()
        {
            Scorer<BaseGameObject>.Instance.OnScoresChange
                                  -= UpdateCurrentScores;
        }

        private void SubscribeStarsChange()
        {
            Scorer<BaseGameObject>.Instance.OnStarsCountChange += UpdateStars;
        }

        private void UnSubscribeStarsChange()
        {
            Scorer<BaseGameObject>.Instance.OnStarsCountChange -= UpdateStars;
        }

        /// <summary>
        /// Locks the pause, buy-moves and boost buttons before opening the popup; nothing in this
        /// class unlocks them again.
        /// </summary>
        private void ShowPausePopup(object sender, UIEventArgs e)
        {
            BlockButtons(true);
            UIManager.Instance.CreateNewUIElement<PopupPause>(UIElementType.Pause);
        }

        /// <summary>
        /// Opens the buy-moves popup in its in-game mode after locking the buttons.
        /// </summary>
        private void ShowBuyEnergyPopup(object sender, UIEventArgs e)
        {
            BlockButtons(true);
            var buyPopup = UIManager.Instance.CreateNewUIElement<PopupOutOfLimit>(UIElementType.PopupOutOfLimit);
            buyPopup.Initilized(inGame:true);
        }

        public void BlockPauseButton(bool val)
        {
            _pauseButton.isEnabled = !val;
        }

        /// <summary>
        /// On unlimited-moves levels the call is ignored, leaving the hidden button untouched.
        /// </summary>
        public void BlockMovesButton(bool val)
        {
            if (_levelToStart < GlobalInfo.Instance.LimitedMovesLevel)
            {
                return;
            }
            _getMovesButton.isEnabled = !val;
        }

        /// <summary>
        /// On unlimited-moves levels the buy button is disabled whatever val is. The boosts panel
        /// is looked up on each call and skipped when absent.
        /// </summary>
        public void BlockButtons(bool val)
        {
            _pauseButton.isEnabled = !val;
            if (_levelToStart < GlobalInfo.Instance.LimitedMovesLevel)
            {
                _getMovesButton.isEnabled = false;
            }
            else
            {
                _getMovesButton.isEnabled = !val;
            }

            GameBoostsPanel boosts = FindObjectOfType<GameBoostsPanel>();
            if (boosts != null)
            {
                boosts.BlockPanel(val);
            }
        }

        public void BlockBoostsButtons(bool val)
        {
            GameBoostsPanel boosts = FindObjectOfType<GameBoostsPanel>();
            if (boosts != null)
            {
                boosts.BlockPanel(val);
            }
        }

        /// <summary>
        /// The HUD's local position divided by the main camera's orthographic size.
        /// </summary>
        public Vector3 GetPanelPosition()
        {
            return transform.localPosition / Camera.main.orthographicSize;
        }

        /// <summary>
        /// Bounds of the background widget, measured relative to the main camera's transform.
        /// </summary>
        public Vector3 GetRelativePanelSize()
        {
            var bound = NGUIMath.CalculateRelativeWidgetBounds(Camera.main.transform, _background.transform);
            return bound.size;
        }

        /// <summary>
        /// Converts the element's world position to screen pixels with the HUD camera, then builds
        /// a rect from fixed offsets and sizes multiplied by ScreenHelper.ScaleX, which scales both
        /// axes. For example, Moves at ScaleX 1 gives a 118 by 132 rect starting 59 left of and 55
        /// below the label. Unknown elements get a 100 by 100 rect at the screen origin.
        /// </summary>
        public Rect GetElementRect(TutorialElement tutorialElement)
        { 
            var elementPosition = new Vector3();
            switch (tutorialElement)
            {
                case TutorialElement.Target:
                    elementPosition = LevelTargetBar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    return new Rect(elementPosition.x - 66 * ScreenHelper.ScaleX, elementPosition.y - 74 * ScreenHelper.ScaleX, 147 * ScreenHelper.ScaleX, 118 * ScreenHelper.ScaleX);

                case TutorialElement.Moves:
                    elementPosition = _moves.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    return new Rect(elementPosition.x - 59 * ScreenHelper.ScaleX, elementPosition.y - 55 * ScreenHelper.ScaleX, 118 * ScreenHelper.ScaleX, 132 * ScreenHelper.ScaleX);

                case TutorialElement.Score:
                    elementPosition = _currentScores.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    // The score rect starts at the label's x instead of being centred on it.
                    return new Rect(elementPosition.x, elementPosition.y - 18 * ScreenHelper.ScaleX, 181 * ScreenHelper.ScaleX, 104 * ScreenHelper.ScaleX);

                case TutorialElement.Health:
                    elementPosition = _energyBar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    return new Rect(elementPosition.x - 81 * ScreenHelper.ScaleX, elementPosition.y - 167 * ScreenHelper.ScaleX, 162 * ScreenHelper.ScaleX, 59 * ScreenHelper.ScaleX);

                case TutorialElement.Dragon:
                    elementPosition = _dragonAvatar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    return new Rect(elementPosition.x - 68 * ScreenHelper.ScaleX, elementPosition.y - 93 * ScreenHelper.ScaleX, 136 * ScreenHelper.ScaleX, 177 * ScreenHelper.ScaleX);

                case TutorialElement.Boost1:
                case TutorialElement.Boost2:
                case TutorialElement.Boost3:
                case TutorialElement.Boost4:
                    // Boost positions come from the panel cached in Initialize.
                    elementPosition = _boostsPanel.GetBoostItemPosition(tutorialElement);
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);

                    return new Rect(elementPosition.x - 59 * ScreenHelper.ScaleX, elementPosition.y - 63 * ScreenHelper.ScaleX, 118 * ScreenHelper.ScaleX, 132 * ScreenHelper.ScaleX);
                default:
                    return new Rect(elementPosition.x, elementPosition.y, 100, 100);
            }; 
        }

        /// <summary>
        /// Uses the same lookups as GetElementRect but returns the screen point itself; unknown
        /// elements give the zero vector.
        /// </summary>
        public Vector3 GetElementPosition(TutorialElement tutorialElement)
        {
            var elementPosition = new Vector3();
            switch (tutorialElement)
            {
                case TutorialElement.Target:
                    elementPosition = LevelTargetBar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;

                case TutorialElement.Moves:
                    elementPosition = _moves.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;

                case TutorialElement.Score:
                    elementPosition = _currentScores.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;

                case TutorialElement.Health:
                    elementPosition = _energyBar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;

                case TutorialElement.Dragon:
                    elementPosition = _dragonAvatar.transform.position;
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;

                case TutorialElement.Boost1:
                case TutorialElement.Boost2:
                case TutorialElement.Boost3:
                case TutorialElement.Boost4:
                    elementPosition = _boostsPanel.GetBoostItemPosition(tutorialElement);
                    elementPosition = _hudCamera.WorldToScreenPoint(elementPosition);
                    return elementPosition;
                default:
                    return elementPosition;
            }
        }

        /// <summary>
        /// Hides the hit particles while a popup opens if they are playing; the next PlayHitEffect
        /// reactivates them.
        /// </summary>
        private void UIManager_PopupOpened(UIElementType obj)
        {
            if (_playerHitEffect.isPlaying)
            {
                _playerHitEffect.gameObject.SetActive(false);
            }
        }

        private void UIManager_PopupClosed(UIElementType obj)
        {
            if (!UIManager.Instance.IsOpenedPopups)
            {
            }
        }

        private void SetCrysmassView()
        {
            foreach (var sprite in crysmassprites)
            {
                sprite.enabled = PlatformBuildSettings.Current.IsCrysmass;
            }
        }

        #endregion
    }
}
