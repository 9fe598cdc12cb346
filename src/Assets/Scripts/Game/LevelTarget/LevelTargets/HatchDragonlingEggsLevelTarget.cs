/*
 * Tracks an egg-collection objective for one level. Init reads the target count and the
 * restriction values from LevelData, sets up the HUD and subscribes to events. Process then counts
 * each collected egg: it moves the HUD bar, updates the objective hint and adds the bonus. When
 * the count first meets the target, it raises OnTargetReached, unsubscribes and pauses the timer
 * on timed levels. The start and remaining counts are exposed as dictionaries keyed by name.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
    public class HatchDragonlingEggsLevelTarget : BaseLevelTarget
    {
        #region Implementation of ILevelTarget

        public int TargetEggsAmount { get; private set; }

        public int CurrentEggsAmount { get; private set; }

        private Game.UI.HudElements.LevelTargetBars.HatchDragonlingEggsLevelTargetBar _levelTargetBar;

        public override Dictionary<string, object> ObjectivesRemaining
        {
            get
            {
                var dict = new Dictionary<string, object>();
                // Clamped at zero, so collecting more eggs than required never reports a negative
                // remainder; a target of 10 with 12 collected gives Max(-2, 0) = 0.
                var remainDoors = Math.Max(TargetEggsAmount - CurrentEggsAmount, 0);
                dict.Add("remained_eggs", remainDoors);
                return dict;
            }
        }

        public override void Init(LevelData data)
        {
            // The counter is zeroed before InitHudController, so a bar drawn from it during that
            // call starts at 0 of the target.
            CurrentEggsAmount = 0;
            TargetEggsAmount = data.TargetLevel;
            InitScoresForStars(data);

            PlayerEnergy = data.PlayerHp;
            MaxPlayerEnergy = PlayerEnergy;
            LevelRestriction = data.RestrictionType;

            // Both limits take the same RestrictionValue; LevelRestriction decides which one
            // matters, as the Time checks in Process show.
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
            HudController.addLevelTargetBar(LevelTargetEnum.HatchDragonlingEggs);
            // Explicit cast, so it throws if the bar created on the line above is not the egg bar
            // type.
            _levelTargetBar = (Game.UI.HudElements.LevelTargetBars.HatchDragonlingEggsLevelTargetBar) HudController.LevelTargetBar;
            _levelTargetBar.UpdateProgressBarView(CurrentEggsAmount, TargetEggsAmount);
            HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.HatchDragonlingEggs));

            base.InitHudControllerElements();
        }

        public override void Process(object sender, BaseGameObjectEventArgs e)
        {
            switch (e.Info)
            {
                // Only a collected-object event whose sender is an Egg changes the count; every
                // other event goes straight on to base.Process below.
                case "Game Object collected Event":
                    var objectType = e.GemObjectSender.ObjectType;

                    switch (objectType)
                    {
                        case ObjectTypeEnum.Egg:
                            CurrentEggsAmount++;
                            LevelObjectiveHint.Instance.IsNeedShowObjectiveHintDragon(CurrentEggsAmount);
                            _levelTargetBar.UpdateProgressBarView(CurrentEggsAmount, TargetEggsAmount);
                            AddObjectiveBonus();
                            // The check uses >=, so a target of 3 is met on the third egg;
                            // UnSubscribe then undoes the Subscribe made in Init, which keeps
                            // later events from being handled here.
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
            if (CurrentEggsAmount >= TargetEggsAmount)
                return true;
            return false;
        }

        public override void InitStartObjectives()
        {
            StartObjectives = new Dictionary<string, object>();
            StartObjectives.Add("start_eggs", TargetEggsAmount);
        }

        #endregion
    }
}
