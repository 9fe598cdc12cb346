using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.Navigation;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// The popup before a level: the level's number and target, the loadout boosts to buy for it,
    /// and the play button that starts the level in the game scene. Initialize must run before the
    /// popup's first frame.
    /// </summary>
    internal class PopupLoadOut : PopupBase
    {
        #region Variables

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelTarget;

        [SerializeField]
        private UILabel _labelButtonPlay;

        [SerializeField]
        private UIButton _playButton;

        [SerializeField]
        private LoadOutBoostsPanel _boostsPanel;

        private bool _isDailyEventLevel;

        #endregion

        #region Properties

        public LevelData LevelData { get; private set; }

        public int LevelNumber
        {
            get { return LevelData.LevelNumber; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Loads the level that the popup offers and fills the popup from it.
        /// </summary>
        public void Initialize(int levelNumber, bool isDailyEventLevel = false)
        {
            LevelData = LevelLoader.LoadLevel(levelNumber);
            _isDailyEventLevel = isDailyEventLevel;

            _boostsPanel.Initialize(Commands, LevelData.LoadoutBoosts);
            GetText();
        }

        /// <summary>
        /// Shows the boost amounts again after a purchase.
        /// </summary>
        public void UpdateBoostPanel()
        {
            _boostsPanel.UpdateBoostItems();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// The level's texts appear once Initialize has loaded it.
        /// </summary>
        protected override void GetText()
        {
            _labelButtonPlay.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoadOutButtonPlay");

            if (LevelData != null)
            {
                // Level numbers count from zero; the player sees them from one.
                _labelTitle.text = string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupLoadOutTitleTemplate"), LevelNumber + 1);
                _labelTarget.text = LevelTargetMessageFormer.Instance.GetLevelTargetMessage(LevelData);
            }
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            Commands.Add(_playButton.name, new SimpleActionClickCommand(PlayClickCommand));
            _boostsPanel.InitUIHandlers(Commands);
        }

        /// <summary>
        /// The buttons are blocked so a second press cannot navigate twice.
        /// </summary>
        private void PlayClickCommand()
        {
            BlockButtons(true);
            TutorialManager.Instance.OnElementClicked(TutorialElement.LoadoutPlayButton);
            NavigationService.Navigate(new GameNavigationArgs(LevelNumber, _isDailyEventLevel));
        }

        #endregion
    }
}
