/*
 * Changes a level's move limit (RestrictionValue) before play, using stored player state, and
 * keeps that state current. ManageGameplayEffect combines a progress-speed effect, an activity
 * effect, a pay-class effect and a fixed effect for the last three levels. The speed and activity
 * effects can each switch off the ones after them. Initialize sets _acsStorage and subscribes to
 * storage and level events, so it must run before any other call. Those events recompute and save
 * progress speed, and attempts are counted only on the highest opened level while it is
 * unfinished.
 */
using System;
using Assets.Scripts.GameData;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.ACS.Data;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.ACS {
    internal class ACSController {
        private ACSStorage _acsStorage;
        private static ACSController _instance;

        /// <summary>
        /// Lower bound on the total delta, as a fraction of the level's limit: with 20 moves the
        /// floor is -7.
        /// </summary>
        private float MaxMovesReduceFactor = -0.35f;


        private ACSController() {
        }

        public static ACSController Instance {
            get { return _instance ?? (_instance = new ACSController()); }
        }

        public ACSDebugData DebugData { get; private set; }

        #region Public functions
        /// <summary>
        /// Each call adds another set of event handlers, so calling it once is what keeps each
        /// event handled once.
        /// </summary>
        public void Initialize() {
            ACSStorage.Instance.Initialize();
            _acsStorage = ACSStorage.Instance;
            _acsStorage.LevelAttemptsUpdated += AcsStorage_LevelAttemptsUpdated;
            _acsStorage.Updated += AcsStorage_Updated;
            LevelsStorage.Instance.Updated += LevelsStorage_Updated;
            LevelsStorage.Instance.LevelProgressUpdated += LevelsStorage_LevelProgressUpdated;
            LevelsUpdater.Instance.Updated += LevelsUpdater_Updated;
        }

        public void ManageGameplayEffect(LevelData levelData) {
            // Runs even when the system is disabled, so the stored available attempts always
            // follow the level data.
            UpdateLevelAvailableAttempts(levelData);

            // The snapshot is taken before the limit changes, so BaseTurns keeps the original
            // value and NewTurns is overwritten at the end.
            if (PlatformBuildSettings.Current.IsACSDebugMode) {
                DebugData = new ACSDebugData();
                DebugData.LevelNumber = levelData.LevelNumber;
                DebugData.ACSEnabled = _acsStorage.Enabled;
                DebugData.ActivityStatus = _acsStorage.ActivityStatus;
                DebugData.ActivityBonusLevels = _acsStorage.ActivityBonusLevels;
                DebugData.MoneyPayClass = _acsStorage.MoneyPayClass;
                DebugData.SpeedFloat = _acsStorage.ProgressSpeed;
                DebugData.BaseTurns = levelData.RestrictionValue;
                DebugData.NewTurns = levelData.RestrictionValue;
                DebugData.IsACSLevel = levelData.ACS.Enabled;
                DebugData.AvailableAttemps = levelData.ACS.Attemps;
                DebugData.UserAttemps = _acsStorage.LevelAttempts[levelData.LevelNumber].UserAttempts.TotalValue;
            }

            DebugLogger.Log("ACSController.ManageGameplayEffect ");
            if (!_acsStorage.Enabled) {
                DebugLogger.Log("_acsStorage.Enabled = false");
                return;
            }

            DebugLogger.Log("ACS player state:");
            DebugLogger.Log("ProgressSpeed: " + _acsStorage.ProgressSpeed);
            DebugLogger.Log("ActivityStatus: " + _acsStorage.ActivityStatus);
            DebugLogger.Log("MoneyPayClass: " + _acsStorage.MoneyPayClass);

            var speedEffect = GetProgressSpeedEffect(levelData);
            // Neutral zero effects are used for any effect that is skipped, so the log below still
            // prints each one.
            var moneyPayClassEffect = new ACSGameplayEffect(0, true);
            var activityStatusEffect = new ACSGameplayEffect(0, true);
            var levelsProgressEffect = new ACSGameplayEffect(0, true);
            var movesDelta = 0;

            // Chain: if speed switches off the others, only its delta is used. Otherwise, if
            // activity switches them off, only activity's delta is used. Otherwise all four deltas
            // are combined.
            if (speedEffect.OtherEffectsEnabled) {
                activityStatusEffect = GetActivityStatusEffect(levelData);
                if (activityStatusEffect.OtherEffectsEnabled) {
                    moneyPayClassEffect = GetMoneyPayClassEffect(levelData);
                    levelsProgressEffect = GetLevelsProgressEffect(levelData);

                    
                    movesDelta += (int)speedEffect.MovesDelta;
                    // Activity and pay deltas are added before truncation: -1.5 and -1.5 give -3,
                    // while truncating each separately would give -2.
                    var movesBonus = activityStatusEffect.MovesDelta + moneyPayClassEffect.MovesDelta;
                    movesDelta += (int)Math.Truncate(movesBonus);
                    movesDelta += (int)levelsProgressEffect.MovesDelta;
                    // The floor is whichever is lower, -35% of the limit or the last-levels delta,
                    // so a larger last-levels cut still applies in full. With 20 moves on the
                    // final level the floor is min(-7, -12) = -12.
                    var movesMinimumBound = Math.Min(MaxMovesReduceFactor * levelData.RestrictionValue, levelsProgressEffect.MovesDelta);
                    movesDelta = (int) Math.Max(movesDelta, movesMinimumBound);


                } else {
                    // Only the lower bound applies here, so a positive delta passes through
                    // unchanged.
                    movesDelta = (int)Math.Max(activityStatusEffect.MovesDelta, MaxMovesReduceFactor * levelData.RestrictionValue);
                }
            } else {
                movesDelta = (int)Math.Max(speedEffect.MovesDelta, MaxMovesReduceFactor * levelData.RestrictionValue);
            }

            DebugLogger.Log("speedEffect " + speedEffect);
            DebugLogger.Log("activityStatusEffect " + activityStatusEffect);
            DebugLogger.Log("moneyPayClassEffect " + moneyPayClassEffect);
            DebugLogger.Log("levelsProgressEffect " + levelsProgressEffect);
            DebugLogger.Log("moves delta " + movesDelta);

            // Changes the caller's LevelData in place, so running this twice on the same object
            // applies the delta twice.
            levelData.RestrictionValue += movesDelta;
            levelData.ACS.IsWorked = (movesDelta != 0);

            if (PlatformBuildSettings.Current.IsACSDebugMode) {
                DebugData.NewTurns = levelData.RestrictionValue;
            }
        }
        #endregion

        #region Gamaplay Effects
        private ACSGameplayEffect GetProgressSpeedEffect(LevelData levelData) {
            // Levels without ACS enabled get a zero effect, which the caller then uses to decide
            // whether the other effects run.
            if (!levelData.ACS.Enabled) return new ACSGameplayEffect(0);

            var userLevelAttempts = _acsStorage.LevelAttempts[levelData.LevelNumber];
            var levelProgress = LevelsStorage.Instance.LevelsProgress[levelData.LevelNumber];
            // The last three levels get a larger threshold, truncated to an int; 10 attempts
            // become roughly 12, 14 and 16.
            int levelAttempts = levelData.ACS.Attemps;

            // add Attempt for Level92low
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 3) {
                levelAttempts = (int)(levelData.ACS.Attemps * 1.2f);
            } else
            // add Attempt for Level95low
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 2) {
                levelAttempts = (int)(levelData.ACS.Attemps * 1.4f);
            } else
            // add Attempt for Level98low    
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 1) {
                levelAttempts = (int)(levelData.ACS.Attemps * 1.6f);
            }

            // Once the user's attempts reach the threshold on an unfinished level, the effect
            // carries the full RestrictionValue and switches off the other effects.
            if (userLevelAttempts.UserAttempts.TotalValue >= levelAttempts && !levelProgress.IsFinished) {
                // close Level after AvailableAttempts
                return new ACSGameplayEffect(levelData.RestrictionValue, false);
            }

            // This is an exact comparison. GetProgressSpeed returns exactly 1 (10/10) while no
            // level counts yet.
            if (_acsStorage.ProgressSpeed == 1) {
                return new ACSGameplayEffect(0);
            }

            // A speed below 1 on an already finished level falls through to the zero effect at the
            // end.
            if (_acsStorage.ProgressSpeed < 1 && !levelProgress.IsFinished) {
                // close unfinished Level when progress speed is low
                return new ACSGameplayEffect(levelData.RestrictionValue, false);
            }

            if (_acsStorage.ProgressSpeed > 1) {
                // Speed 1.5 gives correction 0 and delta -1, speed 2.3 gives -2, and speed 3.0
                // gives -3.
                var correctionLevel = (int)Math.Truncate(_acsStorage.ProgressSpeed - 1);
                return new ACSGameplayEffect(-1 - correctionLevel);
            }

            return new ACSGameplayEffect(0);
        }


        /// <summary>
        /// speed = (10 + SUM(available attempts / user attempts)) / (10 + Nl),
        /// where the sum and Nl (level count) cover finished levels below the max opened level that have attempts data.
        /// </summary>
        private float GetProgressSpeed() {
            float sumK = 10; //коэфициент влияния на положительные результаты первого этапа игры.
            var nl = 0;
            // Worked example: two counted levels with available/user 3/3 and 3/6 give (10 + 1 +
            // 0.5) / 12 ≈ 0.958. The starting 10 pulls a short history toward 1.
            for (var i = 0; i < LevelsStorage.Instance.MaxOpenedLevel; i++) {
                if (LevelsStorage.Instance.LevelsProgress[i].IsFinished) { // is winned
                    var attemptData = _acsStorage.LevelAttempts[i];
                    if (attemptData.IsAttemptsData) {
                        nl++; // кол-во уровней, на которых были сделаны попытки. 
                        sumK += (float)attemptData.AvailableAttempts / attemptData.UserAttempts.TotalValue;
                    }
                }
            }


            sumK = sumK / (10 + nl);

            DebugLogger.Log("speed float " + sumK);

            return sumK;
        }

        /// <summary>
        /// The result scales with the limit and stays fractional: Big on 20 moves gives -6.0. The
        /// caller truncates it only after adding the activity delta.
        /// </summary>
        private ACSGameplayEffect GetMoneyPayClassEffect(LevelData levelData) {
            if (!levelData.ACS.Enabled) return new ACSGameplayEffect(0);

            switch (_acsStorage.MoneyPayClass) {
            case ACSMoneyPayClass.Small:
                return new ACSGameplayEffect(-0.1f * levelData.RestrictionValue);
            case ACSMoneyPayClass.Medium:
                return new ACSGameplayEffect(-0.2f * levelData.RestrictionValue);
            case ACSMoneyPayClass.Big:
                return new ACSGameplayEffect(-0.3f * levelData.RestrictionValue);
            case ACSMoneyPayClass.Huge:
                return new ACSGameplayEffect(-0.4f * levelData.RestrictionValue);
            default:
                return new ACSGameplayEffect(0);
            }
        }

        private ACSGameplayEffect GetActivityStatusEffect(LevelData levelData) {
            switch (_acsStorage.ActivityStatus) {
            // Active players get -15% of the limit on enabled levels, and the other effects stay
            // on.
            case ACSActivityStatus.Active:
                if (!levelData.ACS.Enabled) {
                    return new ACSGameplayEffect(0);
                }
                return new ACSGameplayEffect(-0.15f * levelData.RestrictionValue);

                


            case ACSActivityStatus.Unknown:
            case ACSActivityStatus.Cold:
            case ACSActivityStatus.Returning:
                // Applies only while the highest opened level is unfinished and bonus levels
                // remain; otherwise the result is zero.
                var topLevelUnwinned =
                    levelData.LevelNumber == LevelsStorage.Instance.MaxOpenedLevel &&
                    !LevelsStorage.Instance.LevelsProgress[levelData.LevelNumber].IsFinished;
                // On the last three levels a Cold bonus status returns a plain zero effect rather
                // than one that switches off the others.
                if (topLevelUnwinned && _acsStorage.ActivityBonusLevels > 0) {
                    // make level impossible if we don't have progress speed
                    if (levelData.LevelNumber >= ConstLevel.LevelsCount - 3 && _acsStorage.ActivityBonusStatus == ACSActivityStatus.Cold) {
                        return new ACSGameplayEffect(0);
                    } else {
                        return new ACSGameplayEffect(levelData.RestrictionValue, false);
                    }
                }
                return new ACSGameplayEffect(0);

            default:
                return new ACSGameplayEffect(0);
            }
        }

        /// <summary>
        /// Integer-truncated fractions of the limit for the last three levels: with 20 moves, -4,
        /// -8 and -12.
        /// </summary>
        private ACSGameplayEffect GetLevelsProgressEffect(LevelData levelData) {
            // add moves for Level92low
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 3) {
                return new ACSGameplayEffect((int)(-0.2f * levelData.RestrictionValue));
            }
           

            // add moves for Level95low
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 2) {
                return new ACSGameplayEffect((int)(-0.4f * levelData.RestrictionValue));
            }

            // add moves for Level98low      
            if (levelData.LevelNumber == ConstLevel.LevelsCount - 1) {
                return new ACSGameplayEffect((int)(-0.6f * levelData.RestrictionValue));
            }

            return new ACSGameplayEffect(0);
        }
        #endregion

        public void IncreaseLevelAttempts(LevelData levelData) {
            // не влияет на рейтинг пользователя
            if (levelData.LevelNumber < LevelsStorage.Instance.MaxOpenedLevel) {
                return;
            }

            if (LevelsStorage.Instance.LevelsProgress[levelData.LevelNumber].IsFinished) {
                return;
            }


            var levelAttempts = _acsStorage.LevelAttempts[levelData.LevelNumber];
            levelAttempts.UserAttempts.Modify(1);
            _acsStorage.Save();
        }

        /// <summary>
        /// Writes and saves only when the level data's attempt count differs from the stored one.
        /// </summary>
        private void UpdateLevelAvailableAttempts(LevelData levelData) {
            var levelAttempts = _acsStorage.LevelAttempts[levelData.LevelNumber];
            if (levelData.ACS.Attemps != levelAttempts.AvailableAttempts) {
                levelAttempts.AvailableAttempts = levelData.ACS.Attemps;
                _acsStorage.Save();
            }
        }

        #region Events
        /// <summary>
        /// Every event handler ends here. Nothing is computed or saved while the system is
        /// disabled, so the stored speed keeps its last value.
        /// </summary>
        private void CalcProgressSpeed() {
            if (!_acsStorage.Enabled) {
                return;
            }
            _acsStorage.ProgressSpeed = GetProgressSpeed();
            _acsStorage.Save();
        }

        /// <summary>
        /// Levels that were played but have no stored available attempts get them from the level
        /// data. There is one save after the whole loop.
        /// </summary>
        private void RefreshLevelAvailableAttempts() {
            for (var index = 0; index < _acsStorage.LevelAttempts.Length; index++) {
                var levelAttempts = _acsStorage.LevelAttempts[index];
                if (levelAttempts.UserAttempts.TotalValue > 0 && levelAttempts.AvailableAttempts == 0) {
                    ACSSettings acsSettings = LevelLoader.LoadACSData(index);
                    levelAttempts.AvailableAttempts = acsSettings.Attemps;
                }
            }
            _acsStorage.Save();
        }

        private void RefreshLevelAvailableAttempts(int levelNumber) {
            ACSSettings acsSettings = LevelLoader.LoadACSData(levelNumber);
            _acsStorage.LevelAttempts[levelNumber].AvailableAttempts = acsSettings.Attemps;
            _acsStorage.Save();
        }

        private void LevelsUpdater_Updated(int levelNumber) {
            // на ACS влияют только отрытые уровни
            if (levelNumber > LevelsStorage.Instance.MaxOpenedLevel) {
                return;
            }

            RefreshLevelAvailableAttempts(levelNumber);
            CalcProgressSpeed();
        }

        /// <summary>
        /// Attempts are refreshed before the speed is recomputed, so the speed sees the filled-in
        /// values.
        /// </summary>
        private void AcsStorage_LevelAttemptsUpdated() {
            RefreshLevelAvailableAttempts();
            CalcProgressSpeed();
        }

        private void AcsStorage_Updated() {
            CalcProgressSpeed();
        }

        private void LevelsStorage_Updated() {
            CalcProgressSpeed();
        }

        private void LevelsStorage_LevelProgressUpdated(LevelProgressUpdateArgs args) {
            if (!_acsStorage.Enabled) {
                return;
            }

            // A first win counts as a bonus level on the highest opened level, or on the level
            // just below it while the highest is unfinished. With MaxOpenedLevel 10, winning 9
            // counts if 10 is unfinished, winning 10 counts, and winning 5 does not.
            if (args.IsFirstWin) {
                // count bonus levels
                var isBonusLevel = (args.LevelNumber >= LevelsStorage.Instance.MaxOpenedLevel - 1 && !LevelsStorage.Instance.LevelsProgress[LevelsStorage.Instance.MaxOpenedLevel].IsFinished) ||
                    (args.LevelNumber == LevelsStorage.Instance.MaxOpenedLevel);

                if (!isBonusLevel) {
                    return;
                }

                // Only Cold, Returning and Unknown players use up bonus levels. The count never
                // goes below zero, and reaching zero resets the bonus status to Unknown.
                if (_acsStorage.ActivityStatus == ACSActivityStatus.Cold ||
                    _acsStorage.ActivityStatus == ACSActivityStatus.Returning ||
                    _acsStorage.ActivityStatus == ACSActivityStatus.Unknown) {
                    _acsStorage.ActivityBonusLevels = Math.Max(_acsStorage.ActivityBonusLevels - 1, 0);
                    if (_acsStorage.ActivityBonusLevels == 0) {
                        _acsStorage.ActivityBonusStatus = ACSActivityStatus.Unknown;
                    }
                    _acsStorage.Save();
                }
            }

        }
        #endregion

    }
}
