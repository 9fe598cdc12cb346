/*
 * Runs the settings popup: music, sound and notification toggles, language switching, avatar
 * choice, Facebook login and logout, help, credits and purchase restore. FillUIElementsInfo pauses
 * the game, subscribes to user and server events and loads the toggle state from AppSettings and
 * NotificationsManager. InitUIHandlers maps button names to click handlers and picks the starting
 * avatar. Music and sound flags live in fields and are written to AppSettings by SaveSettings on
 * every toggle and again when the popup closes. Both close paths save, unsubscribe and unpause.
 * The avatar is the server picture when logged in, otherwise a local texture chosen by cycling an
 * index over Strings.AvatarTexture.
 */
using System;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.UIMovableElements;
using UIMovableElementData = Assets.Scripts.GUI.UIMovableElements.UIMovableElementData;
using Assets.Scripts.HelpShift;
using Assets.Scripts.InApps;
using Assets.Scripts.Notifications;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using Assets.Scripts.Server;
using Assets.Scripts.Server.FacebookImageCacheManager;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupSettings : PopupBase
	{
	    private const string TexturesPath = "Textures/UI/GameScene/HUD/";
	    private const string BoyTextureName = "BoyAvatar";
	    private const string GirlTextureName = "GirlAvatar";

	    private const string MaterialsPath = "Materials/UI/GameScene/HUD/";
	    private const string AvatarMatCircularName = "Avatar_mat_circular";
	    private const string AvatarMatAlphaName = "Avatar_mat_alpha";

	    /// <summary>
	    /// Widget size while the server picture is shown; SetAvatar and AvatarLoadingCallback both
	    /// apply it.
	    /// </summary>
	    private const int AvatarSizeLoggedIn = 155;
	    /// <summary>
	    /// Widget size for local avatar textures; it equals the logged-in size, so switching modes
	    /// does not resize the widget.
	    /// </summary>
	    private const int AvatarSizeLoggedOut = 155;

	    [SerializeField] private UILabel _labelTitle;
	    [SerializeField] private UILabel _labelMusic;
	    [SerializeField] private UILabel _labelSound;
	    [SerializeField] private UILabel _labelRestore;
	    [SerializeField] private UILabel _labelHelp;
	    [SerializeField] private UILabel _labelLogin;
	    [SerializeField] private UILabel _labelLanguage;
	    [SerializeField] private UILabel _labelNotifications;

	    /// <summary>
	    /// InitUIHandlers keys Commands by each button's GameObject name, so these names must be
	    /// distinct for every button to get its own handler.
	    /// </summary>
	    public UIButton BtnLogin;
	    public UIButton BtnLanguage;
	    public UIButton BtnNotifications;
	    public UIButton BtnHelp;
	    public UIButton BtnCredits;
	    public UIButton BtnRestore;
	    public UIButton BtnSounds;
	    public UIButton BtnMusic;

	    public UITexture TextureAvatar;
	    public UIButton BtnChangeAvatarLeft;
	    public UIButton BtnChangeAvatarRight;

	    public UILabel LabelPlayerName;
		public GameObject PlayerNameArea;
        
	    public UISprite RewardSprite;
	    public UILabel RewardLabel;

	    #region Sound Button
#pragma warning disable
		[Header("Sound Button")]
		[Header("Custom sound button")]
		[SerializeField] private AudioClip _AudioSoundBtnUnPress;
		[SerializeField] private AudioClip _AudioSoundBtnPress;
#pragma warning restore

		#endregion

		#region Music Button

#pragma warning disable
		[Header("Music Button")]
		[SerializeField] private AudioClip _AudioMusicBtnUnPress;
		[SerializeField] private AudioClip _AudioMusicBtnPress;
#pragma warning restore

		#endregion

		#region Arrow Buttons

#pragma warning disable
		[Header("Arrow Buttons")]
		[SerializeField] private AudioClip _AudioLeftBtnPress;
		[SerializeField] private AudioClip _AudioRightBtnPress;
#pragma warning restore

		#endregion

		#region Login Button
#pragma warning disable
		[Header("Login Button")]
		[SerializeField] private AudioClip _AudioLoginBtn;
#pragma warning restore
		#endregion

		#region Other Buttons
#pragma warning disable
		[Header("Other Buttons")]
		[SerializeField] private AudioClip _AudioOtherBtn;
#pragma warning restore
		#endregion


		/// <summary>
		/// Clip played on the next click of each toggle; SetCurrentSound picks the press clip while
		/// the flag is on and the unpress clip while it is off.
		/// </summary>
		private AudioClip _currentSoundBtn;
		private AudioClip _currentMusicBtn;
		private AudioClip _currentHelpBtn;
		private AudioClip _currentRestoreBtn;

		/// <summary>
		/// Working copies of the settings while the popup is open: loaded in FillUIElementsInfo and
		/// flipped by the click handlers. SaveSettings writes music and sound back; notifications
		/// go to NotificationsManager instead.
		/// </summary>
		private bool _isMusicOn;
		private bool _isSoundsOn;
		private bool _isNotificationsOn;


		private PlayerGenderType _genderType;

	    /// <summary>
	    /// Loaded once in InitUIHandlers and assigned by every avatar path, so it must be loaded
	    /// before SetAvatar first runs there.
	    /// </summary>
	    private Material _avatarMatCircular;

		/// <summary>
		/// The login label and player name depend on login state; only the logged-in case reads the
		/// name from server data.
		/// </summary>
		protected override void GetText()
		{
			_labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsTitle");
			_labelMusic.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsMusic");
			_labelSound.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsSound");
			_labelRestore.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsRestore");
			_labelHelp.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsHelp");
		    _labelNotifications.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsNotifications");
		    _labelLanguage.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLanguage");
            

            if (ServerTools.Instance.IsLogged)
			{
				_labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogout");
				LabelPlayerName.text = GetPlayerNameFromData();
			}
			else
			{
				_labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogin");
			}

		    UpdateLanguageButton();
		}

	    /// <summary>
	    /// Position in Strings.AvatarTexture of the avatar shown while logged out. It starts at 0
	    /// and stays 0 when the stored avatar name is not in the list.
	    /// </summary>
	    private int _index;

	    private void UpdateLanguageButton()
	    {
	        // Flag sprite names come from the localization table, so each language shows its own
	        // flag; the disabled state reuses the normal sprite.
	        BtnLanguage.normalSprite = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsFlagSpriteNormal");
            BtnLanguage.disabledSprite = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsFlagSpriteNormal");
	        BtnLanguage.pressedSprite = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsFlagSpritePressed");
            BtnLanguage.state = UIButtonColor.State.Normal;
        }

	    private void ChangeLanguage()
	    {
	        LocalizationManager.Instance.NextLanguage();
	    }

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();

			// Each entry ties a button's GameObject name to the method run when it is clicked.
			Commands.Add(BtnLogin.name, new SimpleActionClickCommand(Login));
		    Commands.Add(BtnChangeAvatarLeft.name, new SimpleActionClickCommand(SetBackAvatar));
		    Commands.Add(BtnChangeAvatarRight.name, new SimpleActionClickCommand(SetNextAvatar));
			Commands.Add(BtnHelp.name, new SimpleActionClickCommand(OpenHelpPopup));
		    Commands.Add(BtnCredits.name, new SimpleActionClickCommand(OpenCreditsPopup));
		    Commands.Add(BtnSounds.name, new SimpleActionClickCommand(ChangeSoundsState));
		    Commands.Add(BtnMusic.name, new SimpleActionClickCommand(ChangeMusicState));
		    Commands.Add(BtnRestore.name, new SimpleActionClickCommand(RestorePurchases));
		    Commands.Add(BtnLanguage.name, new SimpleActionClickCommand(ChangeLanguage));
		    Commands.Add(BtnNotifications.name, new SimpleActionClickCommand(ChangeNotificationsState));
		    // IndexOf would return -1 for an unknown name; the Contains check keeps _index at a
		    // valid list position.
		    if (Strings.AvatarTexture.Contains(UserStorage.Instance.UserAvatar))
		    {
		        _index = Strings.AvatarTexture.IndexOf(UserStorage.Instance.UserAvatar);
		    }
            // The material must be loaded before SetAvatar assigns it to the texture.
            LoadAvatarMaterial();
		    SetAvatar();

			UnitySingleton<PlatformServices.PlatformServices>.Instance.LogSettingsClick();
		}

		/// <summary>
		/// Saves before base.Close, while the labels and flags are still readable, and unpauses the
		/// game paused in FillUIElementsInfo.
		/// </summary>
		public override void Close()
		{
			SaveSettings();

            UserStorage.Instance.GenderChanged -= UpdateGenderButtonsAndAvatar;
		    ServerTools.Instance.AuthorizationStarted -= OnServerAuthorizationStarted;
            ServerTools.Instance.LoginStateChanged -= UpdateGenderButtonsAndAvatar;

		    GameManager<BaseGameObject>.Pause(false);

			base.Close();
		}

		/// <summary>
		/// Does the same teardown as Close for the path that closes without raising the close
		/// event, so the two must stay in step.
		/// </summary>
		protected override void CloseWithoutEventRaising()
		{
			SaveSettings();

            UserStorage.Instance.GenderChanged -= UpdateGenderButtonsAndAvatar;
		    ServerTools.Instance.AuthorizationStarted -= OnServerAuthorizationStarted;
            ServerTools.Instance.LoginStateChanged -= UpdateGenderButtonsAndAvatar;

		    GameManager<BaseGameObject>.Pause(false);

			base.CloseWithoutEventRaising();
		}

	    /// <summary>
	    /// Whatever the name label holds is stored, including the empty string FillUIElementsInfo
	    /// puts there while logged out. Runs on every music or sound toggle as well as on close.
	    /// </summary>
	    private void SaveSettings()
		{
            UserStorage.Instance.UserName = LabelPlayerName.text;
			UserStorage.Instance.Save();

			AppSettings.Instance.IsMusicOn = _isMusicOn;
			AppSettings.Instance.IsSoundsOn = _isSoundsOn;
			AppSettings.Instance.Save();
		}

	    private void LoadAvatarMaterial()
	    {
	        _avatarMatCircular =
	            Resources.Load<Material>(MaterialsPath + AvatarMatCircularName);
	    }

	    /// <summary>
	    /// Steps run in order: click sound, connectivity check, Facebook initialization, then
	    /// logout or login depending on the current state.
	    /// </summary>
	    private void Login()
	    {
	        UnitySingleton<AudioManager>.Instance.PlayPopupSound(_AudioLoginBtn);

	        // Only a login attempt is stopped when the connectivity controller wants to show its
	        // popup; logging out skips this check.
	        if (!ServerTools.Instance.IsLogged && InternetReachabilityController.Instance.IsShowNeeded)
	        {
	            InternetReachabilityController.Instance.ShowPopup();
	            return;
	        }
        
	        // Registers itself on OnInit and starts initialization, so the same click continues
	        // once Facebook is ready.
	        if (!FbManager.Instance.IsInitialized)
	        {
	            FbManager.Instance.OnInit += Login;
	            FbManager.Instance.Initialize();
	            return;
	        }

	        if (ServerTools.Instance.IsLogged)
	        {
	            FbManager.Instance.FbLogout();
	            _labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogin");


	            // Switches the movable UI elements from the logged-in layout to the logged-out
	            // one.
	            UnitySingleton<UIMovementController>.Instance.ChangeSituation(UIMovableElementData.SituationType.PopupSettingsLoggedIn,
	                UIMovableElementData.SituationType.PopupSettingsLoggedOut);

                // The login reward is shown only while no first login has happened yet; after one,
                // the name area and reward are hidden.
                if (ServerTools.Instance.FirstLoginHappened)
	            {
	                LabelPlayerName.text = string.Empty;
                    PlayerNameArea.gameObject.SetActive(false);
                    RewardLabel.gameObject.SetActive(false);
	                RewardSprite.gameObject.SetActive(false);
	            }
	            else
	            {
	                // Same reward amount as FillUIElementsInfo shows.
	                RewardLabel.text = 100.ToString();
	                RewardLabel.gameObject.SetActive(true);
	                RewardSprite.gameObject.SetActive(true);
	            }
	        }
	        else
	        {
	            // OnLogin is subscribed before the Facebook popup opens, and this popup then
	            // closes, so OnLogin can run after the popup is gone.
	            ServerTools.Instance.AuthorizationCompleted += OnLogin;

				UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterJoinToFacebookType(JoinToFbType.SettingsPopup);
				UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook, true, false);

	            Close();
	        }
	    }

	    private string GetPlayerNameFromData()
	    {

	        string remoteName = ServerTools.Instance.User.Name;
            // Falls back to the localized default name when Helper.IsCorrectName rejects the
            // server name.
            return Helper.IsCorrectName(remoteName) ? remoteName : LocalizationManager.Instance.GetTextValue("KeyPopupSettingsPlayerName");
	    }


	    private void OnLogin()
		{
		    // Removed first so each subscription made in Login triggers this handler only once.
		    ServerTools.Instance.AuthorizationCompleted -= OnLogin;

			// Unity's overloaded equality reports a destroyed object as null; Login closes this
			// popup, so the UI update is skipped when authorization finishes afterwards.
			if (this != null)
			{
				// Both outcomes are handled: logged in shows the server name and moves to the
				// logged-in layout, otherwise the name area is cleared and hidden.
				if (ServerTools.Instance.IsLogged)
				{
                    _labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogout");
                    LabelPlayerName.text = GetPlayerNameFromData();
				    PlayerNameArea.gameObject.SetActive(true);

                    UnitySingleton<UIMovementController>.Instance.ChangeSituation(UIMovableElementData.SituationType.PopupSettingsLoggedOut,
				        UIMovableElementData.SituationType.PopupSettingsLoggedIn);
				}
                else
                {
                    LabelPlayerName.text = string.Empty;
                    PlayerNameArea.gameObject.SetActive(false);
                }
                

                UpdateGenderButtonsAndAvatar();
			}
		}

	    private void OnServerAuthorizationStarted()
	    {
            // The arrows stay hidden while authorization runs; UpdateGenderButtonsAndAvatar shows
            // them again if the state ends logged out.
            BtnChangeAvatarRight.gameObject.SetActive(false);
            BtnChangeAvatarLeft.gameObject.SetActive(false);
        }

		private void UpdateGenderButtonsAndAvatar()
		{
		    // Returns early when the button is gone, since the subscribed events can fire after
		    // the popup is destroyed.
		    if (BtnChangeAvatarRight == null)
		    {
		        return;
		    }

		    // Arrows are shown only when logged out, because a logged-in avatar comes from the
		    // server, not from the local list.
		    if (!ServerTools.Instance.IsLogged)
		    {
                BtnChangeAvatarRight.gameObject.SetActive(true);
		        BtnChangeAvatarLeft.gameObject.SetActive(true);
            }
            else
            {
                BtnChangeAvatarRight.gameObject.SetActive(false);
                BtnChangeAvatarLeft.gameObject.SetActive(false);
            }

		    SetAvatar();
		}

	    private void SetNextAvatar()
	    {
	        UnitySingleton<AudioManager>.Instance.PlayPopupSound(_AudioRightBtnPress);

            // The index moves only when logged out; when logged in, the current entry is still
            // stored and saved. With three textures, index 2 goes to 3 and wraps to 0.
            if (!ServerTools.Instance.IsLogged)
	        {
	            _index++;
	            if (_index > Strings.AvatarTexture.Count - 1)
	            {
	                 _index = 0;
	            }	           
	        }
	        UserStorage.Instance.UserAvatar = Strings.AvatarTexture[_index];
	        UserStorage.Instance.Save();
			SetAvatar();
		}

	    private void SetBackAvatar()
	    {
	        UnitySingleton<AudioManager>.Instance.PlayPopupSound(_AudioLeftBtnPress);

	        // With three textures, index 0 goes to -1 and wraps to 2; the logged-in case behaves
	        // as in SetNextAvatar.
	        if (!ServerTools.Instance.IsLogged)
	        {
	            _index--;
	            if (_index < 0)
	            {
	                _index = Strings.AvatarTexture.Count - 1;
	            }
	        }
	        UserStorage.Instance.UserAvatar = Strings.AvatarTexture[_index];
	        UserStorage.Instance.Save();
	        SetAvatar();
	    }

		private void OpenHelpPopup()
		{
			UnitySingleton<AudioManager>.Instance.PlayPopupSound(_AudioOtherBtn);

			// Builds without the external help service open the local help popup; the rest show
			// its FAQ screen.
			if (!PlatformBuildSettings.Current.IsHelpshiftAvailable)
			{
				UIManager.Instance.CreateNewUIElement<PopupHelp>(UIElementType.PopupHelp, false, true);
			}
			else
			{
				UnitySingleton<HelpShiftManager>.Instance.ShowFAQs();
			}
		}

		private void OpenCreditsPopup()
		{
			UIManager.Instance.CreateNewUIElement<PopupCredits>(UIElementType.PopupCredits, true, true);
		}
        
		private void ChangeMusicState()
		{
		    // Plays the clip chosen for the state before the toggle, then flips the flag, updates
		    // the sprite and saves at once.
		    UnitySingleton<AudioManager>.Instance.PlayPopupSound(_currentMusicBtn);

			_isMusicOn = !_isMusicOn;
		    if (_isMusicOn)
		    {
		        BtnMusic.normalSprite = string.Format("btnMusinOn");
            }
		    else
		    {
                BtnMusic.normalSprite = string.Format("btnMusinOff");
            }
            

            SaveSettings();

			// Must follow the flip so the next click plays the clip for the new state.
			SetCurrentSound();
		}

		private void ChangeSoundsState()
		{
			UnitySingleton<AudioManager>.Instance.PlayPopupSettingBtn(_currentSoundBtn);
			_isSoundsOn = !_isSoundsOn;
		    if (_isSoundsOn)
		    {
		        BtnSounds.normalSprite = string.Format("btnSoundOn");
            }
		    else
		    {
		        BtnSounds.normalSprite = string.Format("btnSoundOff");
            }
			SaveSettings();

			SetCurrentSound();
		}

		/// <summary>
		/// Sets the flag and sprite only, with no sound, save or clip change; FillUIElementsInfo
		/// uses it to show the stored state.
		/// </summary>
		private void ChangeMusicState(bool newState)
		{
			_isMusicOn = newState;
			if (_isMusicOn)
			{
				BtnMusic.normalSprite = string.Format("btnMusinOn");
			}
			else
			{
				BtnMusic.normalSprite = string.Format("btnMusinOff");
			}
		}

		private void ChangeSoundsState(bool newState)
		{
			_isSoundsOn = newState;
			if (_isSoundsOn)
			{
				BtnSounds.normalSprite = string.Format("btnSoundOn");
			}
			else
			{
				BtnSounds.normalSprite = string.Format("btnSoundOff");
			}
		}

		private void SetCurrentSound()
		{
			// Example: with music on, the next click plays _AudioMusicBtnPress; after it turns
			// music off, the following click plays _AudioMusicBtnUnPress.
			_currentMusicBtn = _isMusicOn ? _AudioMusicBtnPress : _AudioMusicBtnUnPress;
			_currentSoundBtn = _isSoundsOn ? _AudioSoundBtnPress : _AudioSoundBtnUnPress;
		}

	    private void SetAvatar()
	    {
	        // Asks the image cache for the user's picture by server Id. If a texture comes back at
	        // once the method is done; otherwise the local avatar is shown and
	        // AvatarLoadingCallback is passed so a later picture can replace it.
	        if (ServerTools.Instance.IsLogged)
	        {
	            TextureAvatar.material = _avatarMatCircular;
	            TextureAvatar.width = AvatarSizeLoggedIn;
	            TextureAvatar.height = AvatarSizeLoggedIn;
	            TextureAvatar.mainTexture = FacebookImageCacheManager.Instance.GetOrAddTextureForKey(
	                ServerTools.Instance.User.Id,
	                true,
	                AvatarLoadingCallback);

	            if (TextureAvatar.mainTexture != null)
	            {
	                return;
	            }
	        }

	        TextureAvatar.material = _avatarMatCircular;
	        TextureAvatar.width = AvatarSizeLoggedOut;
	        TextureAvatar.height = AvatarSizeLoggedOut;
	        // An empty stored avatar name falls back to the first entry of Strings.AvatarTexture.
	        TextureAvatar.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar)
	                                        ? Resources.Load<Texture>(TexturesPath + UserStorage.Instance.UserAvatar)
	                                        : Resources.Load<Texture>(TexturesPath + Strings.AvatarTexture[0]);
	    }

		private void AvatarLoadingCallback(Texture texture)
		{
			// The popup may be destroyed before the picture finishes loading, so the texture is
			// checked first.
			if (TextureAvatar != null)
			{
				TextureAvatar.material = _avatarMatCircular;
			    TextureAvatar.width = AvatarSizeLoggedIn;
			    TextureAvatar.height = AvatarSizeLoggedIn;
				TextureAvatar.mainTexture = texture;
			    
			}
		}

		private void RestorePurchases()
		{
			// Shows the loading bar and turns off input on the popup, then subscribes before
			// starting the restore so the finish event is not missed.
			UIManager.Instance.CreateNewUIElement<PopupBase>(UIElementType.LoadingBar, true, false);

			BlockPopup(true);

			InAppsManager.Instance.RestoreFinish += RestoreFinishActions;
			InAppsManager.Instance.RestoreInAppPurchases();
		}

		/// <summary>
		/// Undoes the steps of RestorePurchases: input back on, handler removed, loading bar
		/// removed if found. The result is only logged.
		/// </summary>
		private void RestoreFinishActions(bool result)
		{
			BlockPopup(false);

			InAppsManager.Instance.RestoreFinish -= RestoreFinishActions;

			var loadingPopup = UIManager.Instance.GetLoadingPopup();

			if (loadingPopup)
			{
				UIManager.Instance.RemoveElement(loadingPopup);
			}


			DebugLogger.Log("RestoreFinishActions result = " + result);
		}

        private void ChangeNotificationsState()
        {
            // Flips the state through the overload, which also updates the sprite, then passes the
            // new value to NotificationsManager.
            ChangeNotificationsState(!_isNotificationsOn);
            UnitySingleton<NotificationsManager>.Instance.SetNotificationsActivated(_isNotificationsOn);
        }

        private void ChangeNotificationsState(bool newState)
        {
            _isNotificationsOn = newState;
            if (_isNotificationsOn)
            {
                BtnNotifications.normalSprite = string.Format("BtnNotification");
            }
            else
            {
                BtnNotifications.normalSprite = string.Format("BtnNotificationPress");
            }
        }

        /// <summary>
        /// Turns every BoxCollider under the popup on or off; with them off the child buttons get
        /// no touches.
        /// </summary>
        private void BlockPopup(bool value)
		{
			var allBoxes = GetComponentsInChildren<BoxCollider>();

			for (int i = 0; i < allBoxes.Length; i++)
			{
				allBoxes[i].enabled = !value;
			}
		}

		/// <summary>
		/// Subscriptions made here are removed in Close and in CloseWithoutEventRaising.
		/// </summary>
		protected override void FillUIElementsInfo()
		{
			base.FillUIElementsInfo();

			// Paused here and unpaused in both close methods.
			GameManager<BaseGameObject>.Pause(true);

			UserStorage.Instance.GenderChanged += UpdateGenderButtonsAndAvatar;

			ServerTools.Instance.AuthorizationStarted += OnServerAuthorizationStarted;
            ServerTools.Instance.LoginStateChanged += UpdateGenderButtonsAndAvatar;

			// UpdateGenderButtonsAndAvatar calls SetAvatar again after fixing arrow visibility.
			SetAvatar();
		    UpdateGenderButtonsAndAvatar();

	        // Overwritten below in both branches: by the server name when logged in, by an empty
	        // string when logged out.
	        LabelPlayerName.text = UserStorage.Instance.UserName;

			// The stored flags go through the overloads so the sprites match before any click.
			_isMusicOn = AppSettings.Instance.IsMusicOn;
			ChangeMusicState(_isMusicOn);

			_isSoundsOn = AppSettings.Instance.IsSoundsOn;
			ChangeSoundsState(_isSoundsOn);

			// Must come after both flags are loaded, since the clips are chosen from them.
			SetCurrentSound();

		    _isNotificationsOn = UnitySingleton<NotificationsManager>.Instance.IsNotificationsActivated();
		    ChangeNotificationsState(_isNotificationsOn);


            // Sets the login label, name area, reward and UI layout for the current login state,
            // mirroring what Login and OnLogin do on a change.
            if (ServerTools.Instance.IsLogged)
			{
                _labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogout");
                LabelPlayerName.text = GetPlayerNameFromData();
			    PlayerNameArea.gameObject.SetActive(true);

                RewardLabel.gameObject.SetActive(false);
			    RewardSprite.gameObject.SetActive(false);
                
                UnitySingleton<UIMovementController>.Instance.ChangeSituation(UIMovableElementData.SituationType.PopupSettingsLoggedOut,
				    UIMovableElementData.SituationType.PopupSettingsLoggedIn);
			}
			else
			{
				_labelLogin.text = LocalizationManager.Instance.GetTextValue("KeyPopupSettingsLogin");

			    UnitySingleton<UIMovementController>.Instance.ChangeSituation(UIMovableElementData.SituationType.PopupSettingsLoggedIn,
				    UIMovableElementData.SituationType.PopupSettingsLoggedOut);
			    if (ServerTools.Instance.FirstLoginHappened)
			    {
                    RewardLabel.gameObject.SetActive(false);
                    RewardSprite.gameObject.SetActive(false);
			    }
			    else
			    {
			        RewardLabel.text = 100.ToString();
			        RewardSprite.gameObject.SetActive(true);
			        RewardLabel.gameObject.SetActive(true);
			    }
                LabelPlayerName.text = String.Empty;
                PlayerNameArea.gameObject.SetActive(false);
            }
		    UpdateBottomButtons();
            

            UpdateLanguageButton();

        }

	    private void UpdateBottomButtons()
	    {
	    }
	}
}
