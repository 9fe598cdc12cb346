/*
 * Drives a score objective: the target comes from LevelData, and progress is read from the shared
 * Scorer total rather than kept in a field. Process handles three events. The game start unblocks
 * the HUD buttons and the mouse and launches the timer on timed levels. A track stop refreshes
 * energy and damage, checks for success before failure and updates the progress slider. A track
 * start updates moves. Process handles these events itself and does not call base.Process.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
    public class ScoreLevelTarget : BaseLevelTarget
    {
        #region Implementation of ILevelTarget

        public int TargetScores { get; private set; }

        private ScoreLevelTargetBar _levelTargetBar;

        public override Dictionary<string, object> ObjectivesRemaining
        {
            get
            {
                var dict = new Dictionary<string, object>();
                var scores = Scorer<BaseGameObject>.Instance.TotalScoreCount;
                // A target of 1000 with a score of 1200 gives Max(-200, 0) = 0.
                var remainDoors = Math.Max(TargetScores - scores, 0);
                dict.Add("remained_scores", remainDoors);
                return dict;
            }
        }

        public override void Init(LevelData data)
        {
            TargetScores = data.TargetLevel;
            // Player properties are set before base.Init runs with the same data.
            InitStartPlayerProperties();
            base.Init(data);
        }

        public override void InitHudControllerElements()
        {
            HudController.addLevelTargetBar(LevelTargetEnum.Score);
            _levelTargetBar = (ScoreLevelTargetBar) HudController.LevelTargetBar;
            _levelTargetBar.UpdateTargetScores(TargetScores);
            HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.Score));

            base.InitHudControllerElements();
        }

        public override void Process(object sender, BaseGameObjectEventArgs e)
        {
            switch (e.Info)
            {
                case "Game started event":
                    HudController.BlockButtons(false);
                    CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
                    UpdateDamage();
                    if (LevelRestriction == LevelRestrictionEnum.Time)
                    {
                        HudController.Timer.Launch();
                    }
                    break;
                case "Track Stop Work Event":
                    UpdatePlayerEnergy();
                    UpdateDamage();
                    // Success is tested first, so IsFail is consulted only when the score target
                    // is still unmet.
                    if (IsTargetReached())
                    {
                        if (OnTargetReached != null) OnTargetReached();
                        UnSubscribe();
                        // The objective bonus here is added once, on success, rather than per
                        // collected item.
                        AddObjectiveBonus();
                        if (LevelRestriction == LevelRestrictionEnum.Time)
                        {
                            HudController.Timer.Pause();
                        }
                        MovesLeft = Moves;
                    }
                    else if (IsFail())
                    {
                        if (OnFail != null) OnFail();
                        UnSubscribe();
                        MovesLeft = Moves;
                    }
                    var scores = Scorer<BaseGameObject>.Instance.TotalScoreCount;
                    // Float division: a score of 750 against 1000 gives 0.75. The value is not
                    // capped, so 1200 gives 1.2, and a zero target yields infinity or NaN instead
                    // of an exception.
                    float percent = (float) scores/(float) TargetScores;
                    _levelTargetBar.UpdateProgressBarSlider(percent);
                    break;
                case "Track Start Work Event":
                    UpdateMoves();
                    break;
            }

        }


        public override bool IsTargetReached()
        {
            var scores = Scorer<BaseGameObject>.Instance.TotalScoreCount;
            if (scores >= TargetScores)
                return true;
            return false;
        }

        public override void InitStartObjectives()
        {
            StartObjectives = new Dictionary<string, object>();
            // Unlike the remaining count, the start entry holds 0 rather than TargetScores.
            StartObjectives.Add("start_scores", 0);
        }

        #endregion
    }
}
