using System;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.GUI.RootElements;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.Tutorials.View
{
    /// <summary>
    /// The view of the running tutorial's current page: the text box with its OK and skip buttons
    /// and the hand that shows the move. LevelTutorial creates it once and hands it each page in
    /// turn. The page ends (Closed) on OK, on a click of the element it points at, or, for a page
    /// that points at board cells, when the move it asks for is done; skip ends the whole tutorial
    /// (Skipped).
    /// </summary>
    internal class TutorialPage : UIContainerElement
    {
        #region Fields

        private const string OkButtonKey = "KeyTutorialPageButtonOk";
        private const string SkipButtonKey = "KeyTutorialPageButtonSkip";

        [SerializeField]
        private UILabel _text;

        public UIButton BtnOk;

        [SerializeField]
        private UILabel _okLabel;

        public UIButton BtnSkip;

        [SerializeField]
        private UILabel _skipLabel;

        [SerializeField]
        private TutorialHandView _hand;

        private TutorialPageData _pageData;

        /// <summary>
        /// The running game's board; null for a tutorial shown outside a game.
        /// </summary>
        private ICellSuperVisor _cellSuperVisor;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the current page is done.
        /// </summary>
        public event Action Closed;

        /// <summary>
        /// Raised when the player skips the tutorial.
        /// </summary>
        public event Action Skipped;

        private void OnClosed()
        {
            var handler = Closed;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnSkipped()
        {
            var handler = Skipped;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the page: its text, its buttons, the text box at the page's screen rectangle and
        /// the hand on its points. The boost buttons stay blocked unless the page points at one.
        /// </summary>
        public void Initialize(TutorialPageData pageData)
        {
            _pageData = pageData;

            GetText();
            BtnOk.gameObject.SetActive(pageData.TutorialText.IsOkButton);
            BtnSkip.gameObject.SetActive(pageData.TutorialText.IsSkipButton);
            PlaceText(pageData.TutorialText.ViewRect);

            foreach (TutorialHandPoint point in pageData.Hand.Points)
            {
                point.ScreenPoint = GetLocalPoint(point);
            }
            _hand.Show(pageData.Hand.Points, pageData.Hand.MoveToFirstPointInstantly);

            HudController hudController = FindObjectOfType<HudController>();
            if (hudController != null)
            {
                hudController.BlockBoostsButtons(!pageData.GameElements.Any(IsBoostElement));
            }
        }

        /// <summary>
        /// Removes the page view; the tutorial calls it once its last page is done or skipped.
        /// </summary>
        public void Close()
        {
            Unsubscribe();
            UIManager.Instance.RemoveElement(this);
        }

        #endregion

        #region UIContainerElement

        protected override void InitUIHandlers()
        {
            UIEventListener.Get(BtnOk.gameObject).onClick += OkButton_Click;
            UIEventListener.Get(BtnSkip.gameObject).onClick += SkipButton_Click;

            TutorialManager.Instance.ElementClicked += TutorialManager_ElementClicked;
            _cellSuperVisor = CellSuperVisor.CellSuperVisor.Instance;
            if (_cellSuperVisor != null)
            {
                _cellSuperVisor.Changed += CellSuperVisor_Changed;
            }
            LocalizationManager.Instance.LanguageChanged += GetText;
        }

        protected override void FillUIElementsInfo()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unsubscribe();
        }

        #endregion

        #region Eventhandlers

        private void OkButton_Click(GameObject go)
        {
            OnClosed();
        }

        private void SkipButton_Click(GameObject go)
        {
            OnSkipped();
        }

        /// <summary>
        /// A click on an element the page points at (a boost, a loadout slot, an offer) ends the
        /// page.
        /// </summary>
        private void TutorialManager_ElementClicked(TutorialElement element)
        {
            if (_pageData == null)
            {
                return;
            }
            if (_pageData.GameElements.Contains(element) || _pageData.OutOfGameElements.Contains(element)
                || _pageData.Hand.Points.Any(p => p.Element == element))
            {
                OnClosed();
            }
        }

        /// <summary>
        /// A page that points at board cells ends when the move it asks for is over: the track has
        /// done its work, or the boost has been placed.
        /// </summary>
        private void CellSuperVisor_Changed(object sender, BaseGameObjectEventArgs e)
        {
            if (_pageData == null || _pageData.TutorialText.IsOkButton || !_pageData.Hand.Points.Any(p => p.Element == TutorialElement.Cell))
            {
                return;
            }
            if (e.Info == "Track Stop Work Event" || e.Info == "Game boost applyed")
            {
                OnClosed();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The page's localized text when the language holds its key, else the text the page came
        /// with.
        /// </summary>
        private void GetText()
        {
            if (_pageData != null)
            {
                string key = _pageData.TutorialText.LocalizationKey;
                _text.text = !string.IsNullOrEmpty(key) && LocalizationManager.Instance.ContainsKey(key)
                    ? LocalizationManager.Instance.GetTextValue(key)
                    : _pageData.TutorialText.Text;
            }
            _okLabel.text = LocalizationManager.Instance.GetTextValue(OkButtonKey);
            _skipLabel.text = LocalizationManager.Instance.GetTextValue(SkipButtonKey);
        }

        /// <summary>
        /// The rectangle is in screen fractions: x and y place the centre of the text box, width
        /// and height size it.
        /// </summary>
        private void PlaceText(Rect viewRect)
        {
            _text.transform.localPosition = new Vector3((viewRect.x - 0.5f) * Screen.width, (viewRect.y - 0.5f) * Screen.height, 0f);
            _text.width = (int)(viewRect.width * Screen.width);
            _text.height = (int)(viewRect.height * Screen.height);
        }

        /// <summary>
        /// The hand point in the page's coordinates (pixels from the screen centre). A cell point is
        /// the cell's place on the board; any other point is an offset from its element, and an
        /// element that is not on screen counts as the screen's lower left corner.
        /// </summary>
        private Vector3 GetLocalPoint(TutorialHandPoint point)
        {
            if (point.Element == TutorialElement.Cell)
            {
                var cellPosition = new Vector3(point.RelativePoint.x * GamePlayConstants.CellSize, point.RelativePoint.y * GamePlayConstants.CellSize, 0f);
                return ScreenToLocal(Camera.main.WorldToScreenPoint(cellPosition));
            }
            Vector3 offset = point.RelativePoint;
            if (point.Element == TutorialElement.OkButton)
            {
                return BtnOk.transform.localPosition + offset;
            }
            return ScreenToLocal(GetElementScreenPoint(point.Element)) + offset;
        }

        private Vector3 GetElementScreenPoint(TutorialElement element)
        {
            switch (element)
            {
                case TutorialElement.Score:
                case TutorialElement.Moves:
                case TutorialElement.Target:
                case TutorialElement.Health:
                case TutorialElement.Dragon:
                case TutorialElement.Boost1:
                case TutorialElement.Boost2:
                case TutorialElement.Boost3:
                case TutorialElement.Boost4:
                    HudController hudController = FindObjectOfType<HudController>();
                    return hudController != null ? hudController.GetElementPosition(element) : Vector3.zero;
                case TutorialElement.LoadoutBoost1:
                case TutorialElement.LoadoutBoost2:
                case TutorialElement.LoadoutBoost3:
                    LoadOutBoostsPanel boostsPanel = FindObjectOfType<LoadOutBoostsPanel>();
                    return boostsPanel != null ? (Vector3)boostsPanel.GetElementRect(element).center : Vector3.zero;
                case TutorialElement.BoostOffer1:
                case TutorialElement.BoostOffer2:
                case TutorialElement.BoostOffer3:
                    // Pointing at an offer makes that pack free for the tutorial's purchase.
                    PopupBuyBoost popupBuyBoost = FindObjectOfType<PopupBuyBoost>();
                    return popupBuyBoost != null ? (Vector3)popupBuyBoost.GetElementRect(element, true).center : Vector3.zero;
                default:
                    return Vector3.zero;
            }
        }

        private static Vector3 ScreenToLocal(Vector3 screenPoint)
        {
            return new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0f);
        }

        private static bool IsBoostElement(TutorialElement element)
        {
            return element == TutorialElement.Boost1 || element == TutorialElement.Boost2
                || element == TutorialElement.Boost3 || element == TutorialElement.Boost4;
        }

        private void Unsubscribe()
        {
            TutorialManager.Instance.ElementClicked -= TutorialManager_ElementClicked;
            if (_cellSuperVisor != null)
            {
                _cellSuperVisor.Changed -= CellSuperVisor_Changed;
            }
            LocalizationManager.Instance.LanguageChanged -= GetText;
        }

        #endregion
    }
}
