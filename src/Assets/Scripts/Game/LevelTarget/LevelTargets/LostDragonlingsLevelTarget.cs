/*
 * Tracks an objective of rescuing lost dragonlings in a level. Init takes the required count and
 * the move or time limit from LevelData, then builds the HUD, subscribes to events and prepares
 * the player. Process adds one for each collected LostDragonling object and refreshes the progress
 * bar, the objective hint and the bonus. Once the count reaches the target, it fires
 * OnTargetReached, unsubscribes and stops the timer if the level is timed. The start and remaining
 * dragonling counts are reported through name-keyed dictionaries.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
    class LostDragonlingsLevelTarget : BaseLevelTarget
    {
        #region Implementation of ILevelTarget

        public int TargetDragonlingsAmount { get; private set; }

        public int CurrentDragonlingsAmount { get; private set; }

        private Game.UI.HudElements.LevelTargetBars.LostDragonlingsLevelTargetBar _levelTargetBar;

        public override Dictionary<string, object> ObjectivesRemaining
        {
            get
            {
                var dict = new Dictionary<string, object>();
                // Never below zero: a target of 5 with 7 rescued yields Max(-2, 0) = 0.
                var remainDoors = Math.Max(TargetDragonlingsAmount - CurrentDragonlingsAmount, 0);
                dict.Add("remained_dragonlings", remainDoors);
                return dict;
            }
        }

        public override void Init(LevelData data)
        {
            // Reset before InitHudController runs, so any bar drawn during that call shows 0 out
            // of the target.
            CurrentDragonlingsAmount = 0;
            TargetDragonlingsAmount = data.TargetLevel;
            InitScoresForStars(data);

            PlayerEnergy = data.PlayerHp;
            MaxPlayerEnergy = PlayerEnergy;
            LevelRestriction = data.RestrictionType;

            // One RestrictionValue feeds both limits; the LevelRestriction type selects which
            // applies, as the Time checks in Process show.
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
            HudController.addLevelTargetBar(LevelTargetEnum.LostDragonlings);
            // The explicit cast throws if the bar added on the line above is not a
            // LostDragonlingsLevelTargetBar.
            _levelTargetBar = (Game.UI.HudElements.LevelTargetBars.LostDragonlingsLevelTargetBar) HudController.LevelTargetBar;
            _levelTargetBar.UpdateProgressBarView(CurrentDragonlingsAmount, TargetDragonlingsAmount);
            HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.LostDragonlings));

            base.InitHudControllerElements();
        }

        public override void Process(object sender, BaseGameObjectEventArgs e)
        {
            switch (e.Info)
            {
                // Only a collected-object event sent by a LostDragonling is counted here; all
                // events, counted or not, still reach base.Process afterwards.
                case "Game Object collected Event":
                    var objectType = e.GemObjectSender.ObjectType;
                    switch (objectType)
                    {
                        case ObjectTypeEnum.LostDragonling:
                            CurrentDragonlingsAmount++;
                            LevelObjectiveHint.Instance.IsNeedShowObjectiveHintDragon(CurrentDragonlingsAmount);
                            _levelTargetBar.UpdateProgressBarView(CurrentDragonlingsAmount, TargetDragonlingsAmount);
                            AddObjectiveBonus();
                            // Because the test is >=, reaching or passing the target both count,
                            // and UnSubscribe reverses the Subscribe call from Init so no further
                            // events are counted.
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
            if (CurrentDragonlingsAmount >= TargetDragonlingsAmount)
                return true;
            return false;
        }

        public override void InitStartObjectives()
        {
            StartObjectives = new Dictionary<string, object>();
            StartObjectives.Add("start_dragonlings", TargetDragonlingsAmount);
        }

        #endregion
    }
}
