/*
 * Controls the cross-promo button as a persistent singleton. Assigning ButtonXCoins caches the
 * button and its child texture. The button is shown only while UCPWebPagesHandler reports an
 * available action list and UCPController holds at least one button. Visibility is checked again
 * when the button is assigned, when the app gains or loses focus, and on both handlers' events
 * once Initialize has subscribed to them. Each frame, while the button exists and icon textures
 * are available, Update switches the sprites to the deals icon and cycles the child texture
 * through UCPWebPagesHandler.Buttons.
 */
using Assets.UnityCrossPromo.Scripts.Button;
using Assets.UnityCrossPromo.Scripts.Log;
using Assets.UnityCrossPromo.Scripts.WebFiles;
using Assets.UnityCrossPromo.Scripts;
using System;
using System.Linq;
using UnityEngine;

public class UCPButtonHandler : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Seconds between icon changes, because Shuffling adds up Time.deltaTime against it.
    /// </summary>
    private const float ShufflingPeriod = 5.0f;
    private const string xdealsIconName = "xdeals";
    private const string xcoinsIconName = "x-coins";
    private const string xcoinsPresesdIconName = "x-coins_pressed";
    #endregion Constants

    #region Fields
    private static UCPButtonHandler _instance;

    private GameObject _objButtonXCoins;
    private UIButton _uiButtonXCoins;
    private UITexture _gameIcon;
    private UISprite _gameIconBorder;
    private float _currentShufflingTime;
    /// <summary>
    /// Index in Buttons of the icon on show. Initialize sets it to -1 so the first switch shows
    /// index 0. Without Initialize it starts at 0, and the first switch shows index 1 when there
    /// are two or more icons.
    /// </summary>
    private int _currentActionId;
    #endregion Fields

    #region UnityMethods
    public static UCPButtonHandler Instanse
    {
        get
        {
            if (_instance == null)
            {
                var obj = new GameObject("Singleton: UCPButtonHandler");
                _instance = obj.AddComponent<UCPButtonHandler>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The value must be a non-null object with a UIButton component, because both are used at
    /// once. The coins sprites are set only if they are not already in place, and Shuffling later
    /// replaces them with the deals icon while icons exist.
    /// </summary>
    public GameObject ButtonXCoins
    {
        get { return _objButtonXCoins; }
        set
        {
            _objButtonXCoins = value;
            _uiButtonXCoins = _objButtonXCoins.GetComponent<UIButton>();
            _gameIcon = _objButtonXCoins.GetComponentInChildren<UITexture>();
            SetActiveForButton();
            if (_uiButtonXCoins.normalSprite != xcoinsIconName)
            {
                _uiButtonXCoins.normalSprite = xcoinsIconName;
                _uiButtonXCoins.hoverSprite = xcoinsIconName;
                _uiButtonXCoins.pressedSprite = xcoinsPresesdIconName;
            }
        }
    }

    /// <summary>
    /// Must be called for event-driven visibility updates. Calling it twice subscribes each handler
    /// twice.
    /// </summary>
    public void Initialize()
    {
        _currentActionId = -1;

        UCPWebPagesHandler.Instance.ActionListAvailabilityStateChanged += OnActionListAvailabilityStateChanged;

        UCPController.Instance.UCPControllerButtonsReceived += CheckActions;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationFocus(bool focus)
    {
        SetActiveForButton();
    }

    private void Update()
    {
        // Unity's bool conversion for GameObject is false when nothing is assigned or the object
        // was destroyed.
        if (ButtonXCoins)
        {
            Shuffling();
        }
    }
    #endregion UnityMethods

    #region EventHandlers
    /// <summary>
    /// The buttons argument is not used; visibility reads UcpButtons again.
    /// </summary>
    private void CheckActions(UCPButton[] buttons)
    {
        SetActiveForButton();
    }

    private void OnActionListAvailabilityStateChanged(bool state)
    {
        SetActiveForButton();
    }
    #endregion EventHandlers

    private void SetActiveForButton()
    {
        if (_objButtonXCoins != null)
        {
            if (UCPWebPagesHandler.Instance.ActionListIsAvailable && UCPController.Instance.UcpButtons.Any())
            {
                _objButtonXCoins.SetActive(true);
            }
            else
            {
                _objButtonXCoins.SetActive(false);
            }
        }
    }
    
    private void Shuffling()
    {
        if (_gameIcon != null && UCPWebPagesHandler.Instance.Buttons.Any())
        {
            if (_uiButtonXCoins.normalSprite != xdealsIconName)
            {
                _uiButtonXCoins.normalSprite = xdealsIconName;
                _uiButtonXCoins.hoverSprite = xdealsIconName;
                _uiButtonXCoins.pressedSprite = xdealsIconName;
            }

            _currentShufflingTime += Time.deltaTime;
            // At 60 fps a deltaTime of about 0.0167 reaches 5.0 after roughly 300 frames. The
            // reset to 0 drops any overshoot. With 3 icons the index goes -1, 0, 1, 2, 0, and the
            // first icon appears only after the first full period.
            if (_currentShufflingTime >= ShufflingPeriod)
            {
                _currentShufflingTime = 0;
                if (_currentActionId + 1 < UCPWebPagesHandler.Instance.Buttons.Count)
                {
                    _currentActionId++;
                }
                else
                {
                    _currentActionId = 0;
                }

                _gameIcon.mainTexture = UCPWebPagesHandler.Instance.Buttons[_currentActionId];
            }
        }
    }
}
