/*
 * Abstract base for end-of-level popups. Initialize copies the level number, result and new-level
 * flag from the navigation arguments. It then refreshes the description, score and reward views
 * through overridable hooks, resumes the back button, restores normal time scale and blocks the
 * level HUD buttons. Subclasses reveal stars with SetStars, which runs a timed coroutine. They
 * leave through the restart or close commands, and both of these detach the language-change
 * handler and navigate to the map.
 */
using System.Collections;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Popups.FinishLevel;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameData;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    abstract class PopupFinishLevel : PopupBase
    {
        /// <summary>
        /// SetStars ignores counts above this; the star and flash arrays are indexed from 0 to the
        /// count minus one, so they need at least that many entries.
        /// </summary>
        const int _maxStarsAmount = 3;
        const float _delayStarsAnimation = 0.15f;
        const float _delayFlashAnimation = 0.7f;

        [SerializeField]
        protected UILabel ky;
        [SerializeField]
        protected UILabel kz;
        [SerializeField]
        protected UISprite _levelTargetLogo;
        [SerializeField]
        protected RewardView _xCoinsView;
        [SerializeField]
        protected RewardView _gemsView;
        [SerializeField]
        protected RewardView _energyView;

        [SerializeField]
        private GameObject[] _stars;
        [SerializeField]
        private ParticleSystem[] _starFlashs;

        protected int _leveNumber;
        protected bool _isNewLevelOpened;
        protected LevelResult _levelResult;
        protected LevelData _levelData;
        /// <summary>
        /// Starts at 0 and keeps its previous value whenever SetStars receives a count above three.
        /// </summary>
        private int _starsAmount;

        public virtual void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            _levelData = loseWinArgs.LevelData;
            _leveNumber = loseWinArgs.LevelData.LevelNumber;
            _levelResult = loseWinArgs.LevelResult;
            _isNewLevelOpened = loseWinArgs.IsNewLevelOpened;
            UpdateDescription(loseWinArgs.LevelData.LevelType);
            UpdateScoresView(loseWinArgs.LevelResult.Score);
            UpdateRewardsView();
            
            BackButtonManager.Instance.SetPause(false);
            // Time scale is reset to 1 so the WaitForSeconds delays in the star and music
            // coroutines run at normal speed.
            Time.timeScale = 1;
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(true);      
        }

        /// <summary>
        /// Each subclass fills the coins, gems and energy reward views its own way.
        /// </summary>
        protected abstract void UpdateRewardsView();

        protected virtual void UpdateDescription(LevelTargetEnum target)
        {   
        }

        public void UpdateScoresView(int scores)
        {
            // ky is null-checked, so a subclass prefab may leave it unassigned.
            if (ky != null)
            {
                ky.text = scores.ToCommaString();
            }
        }

        public void UpdateLevelTargetLogo(LevelTargetEnum target)
        {
            _levelTargetLogo.spriteName = Strings.GetHudTargetIconName(target);
        }
        
        protected IEnumerator PlayMusic(float delay)
        {
            yield return new WaitForSeconds(delay);
            AudioManager.Instance.PauseBackgroundMusic(false);
        }

        protected void SetStars(int starsCount)
        {
            // A count above three leaves the previous amount in place, and the animation still
            // runs with that amount.
            if (starsCount <= _maxStarsAmount)
            {
                _starsAmount = starsCount;
            }

            RunStarsAnimation();
        }

        private void RunStarsAnimation()
        {
            StartCoroutine(StarsActivation());
        }

        private IEnumerator StarsActivation()
        {
            // Each star waits 0.15 s, appears with a sound indexed by i, and 0.7 s later its flash
            // turns on; three stars take 3 × 0.85 = 2.55 s in total.
            for (var i = 0; i < _starsAmount; i++)
            {
                yield return new WaitForSeconds(_delayStarsAnimation);
                _stars[i].SetActive(true);
                AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.Star1, i);

                yield return new WaitForSeconds(_delayFlashAnimation);
                _starFlashs[i].gameObject.SetActive(true);
            }
        }

        protected void HideStars()
        {
            foreach (var gameObject in _stars)
            {
                gameObject.SetActive(false);
            }
        }

        protected void HideStarFlashs()
        {
            for (var i = 0; i < _starFlashs.Length; i++)
            {
                var particle = _starFlashs[i];
                // Null entries in the flash array are skipped.
                if (particle != null)
                {
                    particle.gameObject.SetActive(false);       
                }
            }
        }

        protected void RestartClickCommand()
        {
            // The language handler is detached before navigating away, so the popup stops reacting
            // to language changes.
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
            NavigationService.Navigate(new MapNavigationArgs(_leveNumber, _leveNumber, false));
            PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Restart);
        }

        protected void CloseClickCommand()
        {
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            // Unlike restart, this passes the new-level flag on to the map.
            NavigationService.Navigate(new MapNavigationArgs(_leveNumber, _isNewLevelOpened));
        }
    }
}
