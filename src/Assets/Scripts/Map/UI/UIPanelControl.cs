/*
 * Drives the map screen's button panel. It localizes labels, moves buttons by name into slots of a
 * position table, and shows the Facebook or invite button according to login state. The table is
 * picked by achievement readiness: ready at start gives the normal table, otherwise it stays null
 * until the achievements callback picks one. While a popup is open the _openPopup flag disables
 * every button collider and blocks SetState. Ad state and level updates shift the map offset
 * object and the button panel, and test-server builds show an FPS counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Achievements;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.UIMovableElements;
using UIMovableElementData = Assets.Scripts.GUI.UIMovableElements.UIMovableElementData;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using UnityEngine;

namespace Assets.Scripts.Map.UI
{
    public class UIPanelControl : HelperSubscribe
    {
        /// <summary>
        /// Slots in the position table; SetPosition picks one by matching the button's object name,
        /// e.g. ButtonSettings goes to slot 1.
        /// </summary>
        private const int IndexButtonFacebook = 0;
        private const int IndexButtonSettings = 1;
        private const int IndexButtonInvite = 2;
        private const int IndexButtonMessage = 3;
        private const int IndexButtonSend = 4;
        /// <summary>
        /// Achievements slot; GameCircleBtn uses it only when the table has more than five entries.
        /// </summary>
        private readonly int IndexButtonAchive = 5;
        /// <summary>
        /// FPS readings per second: 4.0 means a new reading roughly every 0.25 s.
        /// </summary>
        private double updateRate = 4.0;

        [SerializeField, Header("Development build")]
        private GameObject _buildPanel;
        [SerializeField]
        private UILabel _labelFps;

        private int frameCount = 0;
        private double dt = 0.0;
        private int fps;

        [SerializeField, Header("Localization")]
        private UILabel _labelDeal;
        [SerializeField]
        private UILabel _labelSale;
        [SerializeField]
        private UILabel _labelDailyEvent;
        [SerializeField]
        private UILabel _labelJoin;
        [SerializeField]
        private UILabel _labelCommingSoon;


        [SerializeField, Header("Other")]
        private GameObject ButtonPanel;
        [SerializeField]
        private GameObject offsetMapObject;
        [SerializeField]
        private UISprite ADSPanel;
        [SerializeField]
        private UIButton[] _buttons;

        [SerializeField, Header("Christmas")]
        private GameObject Christmas;

        /// <summary>
        /// BoxColliders of every non-null button, gathered once in InitColliders and switched off
        /// and on together around popups.
        /// </summary>
        private IList<BoxCollider> _colliders;
        /// <summary>
        /// World position of offsetMapObject at Init; HidePanel and ShowPanel work from it, so
        /// repeated hides don't add up.
        /// </summary>
        private Vector3 _offsetVector;
        private UIManager _instanceManager;
        private PlatformServices.PlatformServices _platform;
        private ServerTools _instanceServer;
        /// <summary>
        /// Stays null until achievements are known to be ready; SetPosition moves nothing while it
        /// is null.
        /// </summary>
        private Vector3[] _buttonPositions;
        private bool _openPopup;
        /// <summary>
        /// Name of the button SetState is currently visiting; UpdateButtons and SetPosition compare
        /// this field, not their argument's name, so they only give correct results when called
        /// from that loop.
        /// </summary>
        private string _name;
        /// <summary>
        /// Set by HidePanel; ShowPanel restores positions only while it is true.
        /// </summary>
        private bool _panelHidden;
        private Vector3 _defaultButtonPanelPosition;

        private void OnLanguageChanged()
        {
            _labelDeal.text = LocalizationManager.Instance.GetTextValue("MapKeyUIPanelControlDeal");
            _labelSale.text = LocalizationManager.Instance.GetTextValue("MapKeyUIPanelControlSale");
            _labelJoin.text = LocalizationManager.Instance.GetTextValue("MapKeyUIPanelControlJoin");
            _labelDailyEvent.text = LocalizationManager.Instance.GetTextValue("MapKeyUIPanelControlDailyEvent");
            _labelCommingSoon.text = LocalizationManager.Instance.GetTextValue("MapKeyUIPanelControlCommingSoon");
        }

        public override void Init()
        {
            OnLanguageChanged();
            _platform = PlatformServices.PlatformServices.Instance;
            _instanceManager = UIManager.Instance;
            _instanceServer = ServerTools.Instance;
            _offsetVector = offsetMapObject.transform.position;

            // Colliders must exist before a popup event toggles them, and the position table is
            // chosen before SetState places the buttons.
            InitColliders();
            InitButtonPositions();
            SetState();
            GameCircleBtn();
            UpdateTransformationButton();
            // Captured before HidePanel may run below, because HidePanel zeros the panel's local
            // position and ShowPanel needs the original to restore.
            _defaultButtonPanelPosition = ButtonPanel.transform.localPosition;

            if (NeedHideAdPanel())
            {
                HidePanel();
            }
            else
            {
                UpdateBannerPosition();
            }

            EnableDevelopmentBuildPanel();
            SetChristmas();
        }

        private void Update()
        {
            GetFpsValue();
        }

        /// <summary>
        /// Counts frames until more than 1/updateRate seconds pass, then shows frames divided by
        /// elapsed time, truncated. At 60 fps, 16 frames take about 0.267 s, giving 60; subtracting
        /// 0.25 instead of zeroing keeps the leftover 0.017 s for the next reading.
        /// </summary>
        private void GetFpsValue()
        {
            frameCount++;
            dt += Time.deltaTime;
            if (dt > 1.0 / updateRate)
            {
                fps = (int)(frameCount / dt);
                _labelFps.text = fps.ToString();

                frameCount = 0;
                dt -= 1.0 / updateRate;
            }
        }

        private void SetChristmas()
        {
            Christmas.SetActive(false);
        }

        private void EnableDevelopmentBuildPanel()
        {
            // The development panel appears only when ServerConstants.IsTestServer is true.
            _buildPanel.SetActive(ServerConstants.IsTestServer);
        }

        private void UpdateBannerPosition()
        {
            PlatformServices.PlatformServices.Instance.UpdateBannerPosition();
        }

        public override void Subscribe()
        {
            LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;
            UserStorage.Instance.BannerAdsStateChanged += ChangePositionPanel;
            LevelsStorage.Instance.Updated += ChangePositionPanel;
            _instanceManager.PopupOpened += ButtonDisable;
            _instanceManager.PopupClosed += ButtonEnabel;
            // Login start and completion re-run SetState so the Facebook and invite buttons follow
            // IsLogged.
            _instanceServer.AuthorizationStarted += SetState;
            _instanceServer.AuthorizationCompleted += SetState;
        }

        public override void Unsubscribe()
        {
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
            UserStorage.Instance.BannerAdsStateChanged -= ChangePositionPanel;
            LevelsStorage.Instance.Updated -= ChangePositionPanel;
            _instanceManager.PopupOpened -= ButtonDisable;
            _instanceManager.PopupClosed -= ButtonEnabel;
            _instanceServer.AuthorizationStarted -= SetState;
            _instanceServer.AuthorizationCompleted -= SetState;
            // The achievements subscription is made in InitButtonPositions rather than Subscribe,
            // so it is removed here as well.
            AchievementsManager.Instance.UnsubscribeFromInitializeComplete(OnAchievementsInitiated);
        }

        /// <summary>
        /// Re-evaluated on banner-ad state changes and level updates; ShowPanel does nothing unless
        /// the panel was hidden before.
        /// </summary>
        private void ChangePositionPanel()
        {
            if (!NeedHideAdPanel())
            {
                ShowPanel();
            }
            else
            {
                HidePanel();
            }
        }

        private void InitButtonPositions()
        {
            if (!PlatformBuildSettings.Current.InvitesEnabled)
            {
                foreach (var button in _buttons)
                {
                    if (button.name.Equals(ConstLevel.TypeButton.ButtonFBCommunity.ToString()))
                    {
                        button.gameObject.SetActive(false);
                    }
                }
            }
            // If achievements aren't ready, the movement controller is switched between the two
            // bottom situations and _buttonPositions stays null until OnAchievementsInitiated
            // picks a table; when ready, the arguments are swapped and the normal table is used at
            // once.
            if (!AchievementsManager.Instance.IsInitialized())
            {
                UIMovementController.Instance.ChangeSituation(UIMovableElementData.SituationType.MapSceneBottomWithAchievements,
                    UIMovableElementData.SituationType.MapSceneBottomWithoutAchievements);
                AchievementsManager.Instance.SubscribeToInitializeComplete(OnAchievementsInitiated);
            }
            else
            {
                UIMovementController.Instance.ChangeSituation(UIMovableElementData.SituationType.MapSceneBottomWithoutAchievements,
                    UIMovableElementData.SituationType.MapSceneBottomWithAchievements);
                _buttonPositions = ConstLevel.UIButtonPositionsNormal;
            }
        }

        /// <summary>
        /// Any popup opening sets _openPopup and disables every button collider; with the flag set,
        /// SetState leaves the buttons as they are until ButtonEnabel clears it.
        /// </summary>
        private void ButtonDisable(UIElementType obj)
        {
            _openPopup = true;
            foreach (var collider in _colliders)
            {
                collider.enabled = false;
            }
            SetState();
        }

        private void ButtonEnabel(UIElementType obj)
        {
            // Another popup is still open, so buttons stay disabled until the last one closes.
            if (UIManager.Instance.IsOpenedPopups)
                return;

            _openPopup = false;
            foreach (var collider in _colliders)
            {
                collider.enabled = true;
            }
            // Runs after all colliders are re-enabled so the login rules can switch the Facebook
            // or invite collider back off.
            SetState();
        }

        /// <summary>
        /// Skipped while a popup is open, since UpdateButtons could re-enable the Facebook or
        /// invite collider under it.
        /// </summary>
        private void SetState()
        {
            if (_openPopup)
                return;

            foreach (var button in _buttons)
            {
                _name = button.gameObject.name;
                UpdateButtons(button.gameObject);
            }
        }

        /// <summary>
        /// Applies position, then login rules: with invites enabled the invite button shows only
        /// when logged in and Facebook only when logged out; with invites disabled invite is hidden
        /// and Facebook always shown. The no-ads button is deactivated when AdMapManager needs no
        /// popup, and nothing here reactivates it.
        /// </summary>
        private void UpdateButtons(GameObject button)
        {
            // Positions still unknown: repeats the achievements check, which may set them now.
            if (_buttonPositions == null)
            {
                InitButtonPositions();
            }

            SetPosition(button);

            if (_name.Equals(ConstLevel.TypeButton.ButtonInviteFriends.ToString()))
            {
                if (PlatformBuildSettings.Current.InvitesEnabled)
                {
                    // Sprite and collider are switched instead of the object, so the button stays
                    // active but hidden and unclickable.
                    button.GetComponent<UISprite>().enabled = _instanceServer.IsLogged;
                    button.GetComponent<Collider>().enabled = ServerTools.Instance.IsLogged;
                }
                else
                {
                    button.GetComponent<UISprite>().enabled = false;
                    button.GetComponent<Collider>().enabled = false;
                }
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonFacebook.ToString()))
            {
                if (PlatformBuildSettings.Current.InvitesEnabled)
                {
                    button.GetComponent<UISprite>().enabled = !_instanceServer.IsLogged;
                    button.GetComponent<Collider>().enabled = !ServerTools.Instance.IsLogged;
                }
                else
                {
                    button.GetComponent<UISprite>().enabled = true;
                    button.GetComponent<Collider>().enabled = true;
                }
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonNoAds.ToString()) && !AdMapManager.Instance.IsNeedShowPopup)
            {
                button.SetActive(false);
            }
        }

        /// <summary>
        /// Buttons whose names match none of these five types keep their current position.
        /// </summary>
        private void SetPosition(GameObject button)
        {
            if (_buttonPositions == null)
                return;

            if (_name.Equals(ConstLevel.TypeButton.ButtonFacebook.ToString()))
            {
                button.transform.localPosition = _buttonPositions[IndexButtonFacebook];
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonSettings.ToString()))
            {
                button.transform.localPosition = _buttonPositions[IndexButtonSettings];
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonInviteFriends.ToString()))
            {
                button.transform.localPosition = _buttonPositions[IndexButtonInvite];
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonMessages.ToString()))
            {
                button.transform.localPosition = _buttonPositions[IndexButtonMessage];
            }
            if (_name.Equals(ConstLevel.TypeButton.ButtonSendEnergy.ToString()))
            {
                button.transform.localPosition = _buttonPositions[IndexButtonSend];
            }
   
        }

        /// <summary>
        /// Moves the achievements button to slot 5 only when a table with more than five entries is
        /// already chosen; a null table leaves it in place.
        /// </summary>
        private void GameCircleBtn()
        {
            foreach (var item in _buttons)
            {
                if (!item.name.Equals(ConstLevel.TypeButton.ButtonAchievements.ToString()))
                    break;
                if (_buttonPositions != null && _buttonPositions.Length > IndexButtonAchive)
                {
                    item.transform.localPosition = _buttonPositions[IndexButtonAchive];
                }
            }
        }

        private void UpdateTransformationButton()
        {
            foreach (var item in _buttons)
            {
                if (item.name.Equals(ConstLevel.TypeButton.ButtonTransformationInfo.ToString()))
                {
                }
            }
        }

        /// <summary>
        /// An achievements error selects the table without the achievements slot; SetState then
        /// places and updates the buttons unless a popup is open.
        /// </summary>
        private void OnAchievementsInitiated(bool error, string errorMessage)
        {
            _buttonPositions = !error
                ? ConstLevel.UIButtonPositionsNormal
                : ConstLevel.UIButtonPositionsWithoutAchievements;

            SetState();
        }

        private void InitColliders()
        {
            _colliders = new List<BoxCollider>();

            foreach (var button in _buttons.Where(button => button != null))
            {
                _colliders.Add(button.GetComponent<BoxCollider>());
            }
        }

        /// <summary>
        /// True when GetNoAds reports all ads or banner ads off, or when the platform says the
        /// current level needs no ads.
        /// </summary>
        private bool NeedHideAdPanel()
        {
            if (PlatformServices.PlatformServices.Instance.GetNoAds(AdType.All) ||
                PlatformServices.PlatformServices.Instance.GetNoAds(AdType.Banner))
            {
                return true;
            }

            return !PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel();
        }

        /// <summary>
        /// Raises the map offset object by the ad sprite's height above its start position and
        /// moves the button panel to its parent's origin.
        /// </summary>
        private void HidePanel()
        {
            if (offsetMapObject != null)
            {
                offsetMapObject.transform.position = new Vector3(_offsetVector.x,
                    _offsetVector.y + ADSPanel.height, _offsetVector.z);
            }

            ButtonPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            _panelHidden = true;
        }

        private void ShowPanel()
        {
            if (!_panelHidden)
                return;

            if (offsetMapObject != null)
            {
                offsetMapObject.transform.position = _offsetVector;
            }

            ButtonPanel.transform.localPosition = _defaultButtonPanelPosition;

            _panelHidden = false;
        }
    }
}
