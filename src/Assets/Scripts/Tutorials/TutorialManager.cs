/*
 * Runs at most one tutorial at a time through a single shared instance, and sends touch and
 * track-start checks to that tutorial while it is active. The level variant of ShowTutorial raises
 * TutorialCompleted at once if the level has no tutorial pages. Otherwise it starts the tutorial
 * and tops the player's boosts up to the amounts that tutorial needs, recording each amount given
 * in _freeBoosts. When the tutorial completes, the handler unhooks it, takes back any given boosts
 * the player did not spend, refreshes the boosts panel and raises TutorialCompleted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using Assets.Scripts.Tutorials.LevelTutorials;
using UnityEngine;

namespace Assets.Scripts.Tutorials
{
    class TutorialManager
    {
        private DateTime _displayStartTime;

        private TutorialManager()
        {
        }

        public event Action<TutorialElement> ElementClicked;

        public void OnElementClicked(TutorialElement obj)
        {
            var handler = ElementClicked;
            if (handler != null)
                handler(obj);
        }

        public bool IsShow
        {
            get { return this._levelTutorial != null; }
        }

        public event EventHandler TutorialCompleted;

        protected virtual void OnTutorialCompleted()
        {
            EventHandler handler = TutorialCompleted;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private static TutorialManager _instance;
        private LevelTutorial _levelTutorial;
        private Dictionary<BoostType, int> _freeBoosts;
        private Dictionary<BoostType, int> _tutorialBoosts;

        public static TutorialManager Instance
        {
            // The instance is created on first access and reused after that.
            get { return _instance ?? (_instance = new TutorialManager()); }
        }

        public void Save()
        {
        }

        public void ShowTutorial(LevelData levelData)
        {
            // A level with no tutorial data or no pages still raises TutorialCompleted, so code
            // waiting on that event carries on.
            if (levelData.TutorialData == null || levelData.TutorialData.Pages.Count == 0)
            {
                this.OnTutorialCompleted();
                return;
            }

            _levelTutorial = new LevelTutorial(levelData);
            _levelTutorial.TutorialCompleted += LevelTutorial_Completed;

            _levelTutorial.Initialize(true);

            this._freeBoosts = new Dictionary<BoostType, int>();
            this._tutorialBoosts = GlobalInfo.Instance.GetTutorialBoosts(levelData.LevelNumber);
            if (_tutorialBoosts != null)
            {
                foreach (var tutorialBoost in this._tutorialBoosts)
                {
                    var boostType = tutorialBoost.Key;
                    var amount = tutorialBoost.Value;
                    // Only boosts below the required amount are topped up. For example, if 3 are
                    // required and the player has 1, then 2 are added and 2 are recorded as free.
                    if (BoostsManager.Instance.GetBoostByType(boostType).Amount.TotalValue < amount)
                    {
                        var delta = amount - BoostsManager.Instance.GetBoostByType(boostType).Amount.TotalValue;
                        BoostsManager.Instance.IncreaseBoostAmount(boostType, delta);
                        this._freeBoosts[boostType] = delta;
                    }
                }
                var panel = UnityEngine.Object.FindObjectOfType<GameBoostsPanel>();
                if (panel != null)
                {
                    panel.UpdateBoostItems();
                }
            }
        }

        /// <summary>
        /// Only BuyBoostTutorial is handled; any other type returns without starting anything. This
        /// path gives no boosts and passes false to Initialize, unlike the level path.
        /// </summary>
        public void ShowTutorial(TutorialType tutorialType, LevelData levelData)
        {
            switch (tutorialType)
            {
                case TutorialType.BuyBoostTutorial:
                    this._levelTutorial = new BuyBoostTutorial(levelData);
                    break;
                default:
                    return;
            }

            this._levelTutorial.TutorialCompleted += LevelTutorial_Completed;

            this._levelTutorial.Initialize(false);
        }

        void LevelTutorial_Completed(object sender, EventArgs e)
        {
            _levelTutorial.TutorialCompleted -= LevelTutorial_Completed;
            // The tutorial is cleared before the event is raised, so IsShow is already false when
            // TutorialCompleted subscribers run.
            _levelTutorial = null;

            if (this._freeBoosts != null)
            {
                foreach (var freeBoost in this._freeBoosts)
                {
                    var boostType = freeBoost.Key;
                    var amount = freeBoost.Value;
                    // Required minus current is the number used during the tutorial. With 3
                    // required, 2 given and 2 left, 1 was used, so max(0, 2 - 1) = 1 is taken
                    // back. If all 3 were used, nothing is taken back.
                    var processedAmount = this._tutorialBoosts[boostType] - BoostsManager.Instance.GetBoostByType(boostType).Amount.TotalValue;
                    var delta = Math.Max(0, amount - processedAmount);
                    // Removal goes through BoostsStorage with a negative amount, while the grant
                    // went through BoostsManager.
                    BoostsStorage.Instance.IncreaseBoostAmount(boostType, -delta, true);
                    var panel = UnityEngine.Object.FindObjectOfType<GameBoostsPanel>();
                    if (panel != null)
                    {
                        panel.UpdateBoostItems();
                    }
                }
            }
            this._freeBoosts = null;
            this._tutorialBoosts = null;

            this.OnTutorialCompleted();
        }

        public bool LoadTutorialForLevel(int levelNumber, out LevelTutorial levelTutorial)
        {
            // Only level 0 returns a tutorial; every other level reports false with a null result.
            switch (levelNumber)
            {
                case 0:
                    levelTutorial = new TestLevelTutorial();
                    return true;
            }

            levelTutorial = null;

            return false;
        }

        /// <summary>
        /// Checks if object can be clicked at the moment when tutorial is running. Isn't using when tutorial isn't running.
        /// </summary>
        public bool TouchEnabled(BaseGameObject checkedGemObject)
        {
            // While a tutorial runs, it decides what can be touched; otherwise everything is
            // allowed.
            if (_levelTutorial != null)
                return _levelTutorial.TouchEnabled(checkedGemObject);

            return true;
        }

        public bool TrackStartEnabled()
        {
            // Same rule for starting a track: the active tutorial decides, and with none running
            // it is always allowed.
            if (_levelTutorial != null)
                return _levelTutorial.TrackStartEnabled();
            return true;
        }
    }
}
