/*
 * Shows one in-game boost slot: its icon and remaining count, a selection toggle, and a buy or
 * locked-hint popup when the slot is empty. Initialize stores the type and count and looks up the
 * board object group that the boost highlights. Select asks the owning GameBoostsPanel to deselect
 * whatever is already selected, then toggles this slot when it has boosts left. While selected,
 * the slot plays a scale pulse that hands off to a looping glow fade, lights the matching board
 * objects, and reports the change through the panel's OnChangeState. OnBoostExpended undoes the
 * selection, spends one boost from BoostsManager and the local count, and logs the use.
 */
using System;
using Assets.Scripts.Boosts;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.BoostsPanel
{
    public class GameBoostItem : MonoBehaviour
    {
        /// <summary>
        /// Sprite name that Lock puts on the background sprite.
        /// </summary>
        private const string _lockLogoName = "Lock";

        private BoostType _type;
        private ObjectGroupEnum _objectGroup;

        [SerializeField]
        private UISprite _logo;

        [SerializeField]
        private UISprite _backSprite;

        [SerializeField]
        private UILabel _count;

        [SerializeField]
        private UISprite _countFrame;

        [SerializeField]
        private UISprite _glow;

        [SerializeField]
        private GameBoostsPanel _boostsPanel;

        private int _countValue;

        private bool _isSelected;

        /// <summary>
        /// Alpha step added every 0.1 s by FadeProcess; its sign flips at the 0 and 1 bounds, so
        /// one fade from 0 to 1 takes about ten steps, roughly one second.
        /// </summary>
        private float _dAlpha = 0.1f;
        /// <summary>
        /// Full length of the grow-and-shrink pulse; each half gets 0.15 s.
        /// </summary>
        private float _scaleAnimationDuration = 0.3f;

        private TweenAlpha _tween;

        /// <summary>
        /// Resting scale, captured in Awake; StopScaleAnimation restores it, and the pulse grows to
        /// 1.2 times it, e.g. (1,1,1) to (1.2,1.2,1.2).
        /// </summary>
        private Vector3 _startScale;
        private Vector3 _targetScale;

        private bool _isLocked;

        public TutorialElement TutorialElement { get; set; }

        public Action<BoostType> OnBoostSelected;

        /// <summary>
        /// Captures the scale here, before any animation can run, so later stops restore the true
        /// resting size.
        /// </summary>
        private void Awake()
        {
            InitButtonCommands();

            _glow.alpha = 0f;

            _startScale = gameObject.transform.localScale;
            _targetScale = _startScale*1.2f;
        }

        public void UpdateLogo(BoostType type)
        {
            UISprite sprite = _logo;

            string spriteName = Strings.GetBoostIconName(type);

            sprite.spriteName = spriteName;
        }

        /// <summary>
        /// Zero or negative counts show "+" instead of a number, marking the slot as one to buy.
        /// </summary>
        public void UpdateCount(int count)
        {
            if (count > 0)
            {
                _count.text = count.ToString();
            }
            else
            {
                _count.text = "+";
            }
        }

        public void Initialize(BoostType type, int count)
        {
            _type = type;
            _countValue = count;
            // Select and Deselect use this group to light or clear board objects; Undefined means
            // the boost highlights nothing.
            _objectGroup = BoostsHelper.GetHighlightObjectGroupByType(_type);

            UpdateLogo(_type);
            UpdateCount(_countValue);
        }

        private void RunGlowAnimation()
        {
            // Started by name so that StopGlowAnimation can stop it by the same name; Unity can
            // only stop a coroutine by name when it was started by name.
            StartCoroutine("FadeProcess");
        }

        private void StopGlowAnimation()
        {
            StopCoroutine("FadeProcess");
            _glow.alpha = 0f;
        }

        /// <summary>
        /// Endless loop, ended only by StopCoroutine. The bounds check runs before each step, so a
        /// restart from alpha 0 with a negative step flips the step first and the glow always
        /// starts by brightening.
        /// </summary>
        private System.Collections.IEnumerator FadeProcess()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                
                if (_glow.alpha <= 0f && _dAlpha < 0f || _glow.alpha >= 1f && _dAlpha > 0f)
                {
                    _dAlpha *= -1f;
                }
                
                _glow.alpha += _dAlpha;
            }
        }
        
        private void RunScaleAnimation()
        {
            RunIncreaseScaleAnimation();
        }

        private void RunIncreaseScaleAnimation()
        {
            // Grows to _targetScale in half the duration; iTween then calls
            // RunDecreaseScaleAnimation on this object by name, so that method must keep its name.
            iTween.ScaleTo(gameObject, iTween.Hash("time", _scaleAnimationDuration/2f, "scale", _targetScale, "oncomplete", "RunDecreaseScaleAnimation","oncompletetarget", gameObject));
        }

        private void RunDecreaseScaleAnimation()
        {
            // Shrinks back to _startScale and only then starts the glow loop, so the glow never
            // overlaps the pulse.
            iTween.ScaleTo(gameObject, iTween.Hash("time", _scaleAnimationDuration / 2f, "scale", _startScale, "oncomplete", "RunGlowAnimation"));
        }

        private void StopScaleAnimation()
        {
            // Stopping the tween also cancels its pending oncomplete, so a pulse cut short cannot
            // start the glow afterwards.
            iTween.Stop(gameObject);
            gameObject.transform.localScale = _startScale;
        }

        /// <summary>
        /// True runs the pulse-then-glow sequence; false stops both and resets alpha and scale.
        /// </summary>
        public void EnableAnimation(bool val)
        {
            if (val)
            {
                RunScaleAnimation();
            }
            else
            {
                StopAllAnimations();
            }
        }

        private void StopAllAnimations()
        {
            StopGlowAnimation();
            StopScaleAnimation();
        }

        public void UpdateView(int count)
        {
            _countValue = count;
            UpdateCount(_countValue);
        }

        public void InitButtonCommands()
        {
            // The click hook is optional: without a UIEventRaiser the slot only reacts to direct
            // calls.
            var eventDelegate = GetComponent<UIEventRaiser>();

            if (eventDelegate != null)
            {
                eventDelegate.Click += BoostClickCommand;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the icon and count but leaves _countValue unchanged. A slot that was never
        /// initialized keeps a count of 0, so its clicks reach ShowBuyBoostPopup and show the
        /// locked hint.
        /// </summary>
        public void Lock()
        {
            _isLocked = true;
            _backSprite.spriteName = _lockLogoName;
            _logo.gameObject.SetActive(false);
            _count.enabled = false;
            _countFrame.enabled = false;
        }

        private void UpdateFrame(bool isSelected)
        {
            EnableAnimation(isSelected);
        }

        private void BoostClickCommand(object sender, UIEventArgs e)
        {
            // The tutorial is told about the click before the selection changes.
            TutorialManager.Instance.OnElementClicked(TutorialElement);
            Select();
        }

        /// <summary>
        /// Opens the locked hint or, for an unlocked slot, a buy popup priced for the in-game shop.
        /// The game is paused only for the buy popup, but the HUD buttons are blocked in both
        /// cases.
        /// </summary>
        private void ShowBuyBoostPopup()
        {
            if (_isLocked)
            {
                var popupHint = UIManager.Instance.CreateNewUIElement<PopupHint>(UIElementType.PopupHint);
                popupHint.Initialized(UITypeHint.LockedBoost);
            }
            else
            {

                var boostPrice = DefaultBoostsPrices.Instance.GetPrice(_type, BoostShop.InGame);

                var popupBuyBoost = UIManager.Instance.CreateNewUIElement<PopupBuyBoost>(UIElementType.PopupBuyBoost);
                var boostPurchase = BoostsHelper.GetBoostPurchase(_type, boostPrice);

                // Select is passed as the completion callback, so a finished purchase selects this
                // slot straight away.
                popupBuyBoost.Initialize(_type, boostPurchase, Select);
                GameManager<BaseGameObject>.Pause(true);
            }

            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(true);
        }

        /// <summary>
        /// Adapter with the Action&lt;BoostType&gt; signature that the buy popup expects; the type
        /// argument is ignored.
        /// </summary>
        private void Select(BoostType type)
        {
            Select();
        }

        /// <summary>
        /// Not selected: the panel first deselects any selected slot, even if this one then opens
        /// the buy popup. Example: A is selected and B has count 0; clicking B deselects A and
        /// opens B's popup. Clicking A again skips the panel call and simply toggles A off.
        /// </summary>
        public void Select()
        {
            if (!_isSelected)
            {
                _boostsPanel.DeselectItem();
            }

            if (_countValue > 0)
            {
                _isSelected = !_isSelected;
                
                UpdateFrame(_isSelected);

                if (_boostsPanel.OnChangeState != null)
                {
                    _boostsPanel.OnChangeState(_isSelected, _type);
                }

                // Lights or clears every board object in the group, matching the new selection
                // state.
                if (_objectGroup != ObjectGroupEnum.Undefined)
                {
                    var gameObjectsForHighlight =
                        CellSuperVisor.CellSuperVisor.Instance.PlayHelper.GetGameObjectsByGroup(_objectGroup);

                    foreach (var go in gameObjectsForHighlight)
                    {
                        if (_isSelected)
                        {
                            go.PlayHighlightEffect();
                        }
                        else
                        {
                            go.StopHighlightEffect();
                        }
                    }
                }
            }
            else
            {
                ShowBuyBoostPopup();
            }
        }

        /// <summary>
        /// Runs unconditionally, so OnChangeState(false, type) fires and highlights are cleared
        /// even if the slot was not selected.
        /// </summary>
        public void Deselect()
        {
            _isSelected = false;

            UpdateFrame(false);

            if (_boostsPanel.OnChangeState != null)
            {
                _boostsPanel.OnChangeState(_isSelected, _type);
            }

            if (_objectGroup != ObjectGroupEnum.Undefined)
            {
                var gameObjectsForHighlight =
                    CellSuperVisor.CellSuperVisor.Instance.PlayHelper.GetGameObjectsByGroup(_objectGroup);

                foreach (var go in gameObjectsForHighlight)
                {
                    go.StopHighlightEffect();
                }
            }
        }

        /// <summary>
        /// Deselects first so that highlights and animations stop. The stored amount and the count
        /// drop only when the count is positive, but the usage event is logged every time.
        /// </summary>
        public void OnBoostExpended()
        {
            Deselect();

            if (_countValue > 0)
            {
                BoostsManager.Instance.DecreaseBoostAmount(_type);
                _countValue--;
                UpdateCount(_countValue);
            }

            PlatformServices.PlatformServices.Instance.LogBoostUsingEvent(_type);
        }

        public bool IsSelected()
        {
            return _isSelected;
        }

        public BoostType GetBoostType()
        {
            return _type;
        }

        /// <summary>
        /// Needs a Collider on this object; disabling it stops clicks without changing the slot's
        /// look.
        /// </summary>
        public void BlockItem(bool val)
        {
            GetComponent<Collider>().enabled = !val;
        }

    }
}
