/*
 * Tracks a prison-door objective for a level, counting each PrisonDoor object reported as
 * collected. Init loads the door target and the limits from LevelData, initialises the HUD,
 * subscribes to events and sets the start player properties. For each counted door, Process
 * updates the hint, the door bar and the bonus. On the first count that reaches the target, it
 * raises OnTargetReached, unsubscribes and pauses the timer on a timed level. The start and
 * remaining door counts go out as dictionaries under fixed keys.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
    public class PrisonLevelTarget : BaseLevelTarget
    {
        #region Implementation of ILevelTarget

        public int TargetDoorAmount { get; private set; }

        public int CurrentDoorAmount { get; private set; }

        private Game.UI.HudElements.LevelTargetBars.PrisonLevelTargetBar _levelTargetBar;

        public override Dictionary<string, object> ObjectivesRemaining
        {
            get
            {
                var dict = new Dictionary<string, object>();
                // The subtraction is clamped, so with a target of 4 and 6 doors opened the
                // remainder is 0, not -2.
                var remainDoors = Math.Max(TargetDoorAmount - CurrentDoorAmount, 0);
                dict.Add("remained_prisons", remainDoors);
                return dict;
            }
        }

        public override void Init(LevelData data)
        {
            // Zeroed ahead of InitHudController, so a bar drawn during that call begins at 0 of
            // the target.
            CurrentDoorAmount = 0;
            TargetDoorAmount = data.TargetLevel;
            InitScoresForStars(data);

            PlayerEnergy = data.PlayerHp;
            MaxPlayerEnergy = PlayerEnergy;
            LevelRestriction = data.RestrictionType;

            // Moves and Seconds share RestrictionValue; which one applies follows
            // LevelRestriction, as the timer branch in Process shows.
            Moves = data.RestrictionValue;
            Seconds = data.RestrictionValue;

            InitHudController(data);

            Subscribe();
            InitDragonWorker();
            LevelObjectiveHint.Instance.InitObjectiveHint(data);
            InitStartPlayerProperties();
        }

        public override void InitHudControllerElements()
        {
            HudController.addLevelTargetBar(LevelTargetEnum.Prison);
            // Throws on the cast if the bar just added is not a PrisonLevelTargetBar.
            _levelTargetBar = (Game.UI.HudElements.LevelTargetBars.PrisonLevelTargetBar) HudController.LevelTargetBar;
            _levelTargetBar.UpdateProgressBarView(CurrentDoorAmount, TargetDoorAmount);
            HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.Prison));

            base.InitHudControllerElements();
        }

        public override void Process(object sender, BaseGameObjectEventArgs e)
        {
            switch (e.Info)
            {
                // Only a collected-object event whose sender is a PrisonDoor is counted; all
                // events are then passed to base.Process.
                case "Game Object collected Event":
                    var objectType = e.GemObjectSender.ObjectType;

                    switch (objectType)
                    {
                        case ObjectTypeEnum.PrisonDoor:
                            CurrentDoorAmount++;
                            LevelObjectiveHint.Instance.IsNeedShowObjectiveHintDragon(CurrentDoorAmount);
                            _levelTargetBar.UpdateProgressBarView(CurrentDoorAmount, TargetDoorAmount);
                            AddObjectiveBonus();
                            // The >= test means the target is met on the exact door that reaches
                            // it, and UnSubscribe, paired with Subscribe in Init, stops further
                            // counting.
                            if (IsTargetReached())
                            {
                                if (OnTargetReached != null) OnTargetReached();
                                UnSubscribe();
                                if (LevelRestriction == LevelRestrictionEnum.Time)
                                {
                                    HudController.Timer.Pause();
                                }
                                MovesLeft = Moves;
                            }
                            break;
                    }
                    break;
            }

            base.Process(sender, e);
        }

        public override bool IsTargetReached()
        {
            if (CurrentDoorAmount >= TargetDoorAmount)
                return true;
            return false;
        }

        public override void InitStartObjectives()
        {
            StartObjectives = new Dictionary<string, object>();
            StartObjectives.Add("start_prisons", TargetDoorAmount);
        }

        #endregion
    }
}
