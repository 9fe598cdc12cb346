/*
 * Runs the end-of-level sequence once the level target is reached. It waits for the board to
 * settle and stops the match and scoring workers. Leftover moves are then turned into rounds of
 * randomly placed arrow or bomb power-ups, which are detonated, with each round's count taken off
 * the moves. When no moves are left, it saves progress, compares ratings, grants rewards and opens
 * the win or claim popup. Control passes between coroutines and board events ("Add Game Object
 * Event", "Worker actions completed", "Stop Game Play Act", scroll completed), so several steps
 * run only after another worker raises the matching event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI.MovingPopup;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.UI.MovingPopup;
using Assets.UnityCrossPromo.Scripts.Manager;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers
{
    internal class WorkerWin : BaseWorker
    {
        /// <summary>
        /// Caps how many power-ups one round creates, so leftover moves are used up over several
        /// rounds: 9 moves gives a round of 6, then a round of 3.
        /// </summary>
        private const int _maxCreatedPowerUpsCount = 6;
        /// <summary>
        /// Seconds to wait after a round's last power-up appears before they are detonated.
        /// </summary>
        private const float _delayBeforeDestroy = 0.7f;
        private const float _delayBeforeCreate = 0.05f;

        private readonly IObjectStorage<BaseGameObject> _objectsStorage;
        private readonly PowerUps.WorkerPowerUps _workerPowerUps;
        private readonly LevelTarget.BaseLevelTarget _levelTarget;

        private int _levelStartEnergyValue;

        private bool _targetReached;
        private bool _popupWinShown;

        /// <summary>
        /// Set by CreatePowerUps and compared with _currentCreatePowerUpsCount in OnChange to tell
        /// when every power-up of the round has been added.
        /// </summary>
        private int _requiredCreatePowerUpsCount;
        private int _currentCreatePowerUpsCount;

        /// <summary>
        /// True when the board already held visible power-ups when the win began. Those are
        /// detonated first without costing moves; CreatePowerUps resets it so later rounds do cost
        /// moves.
        /// </summary>
        private bool _powerUpsCreatedByPlayer;
        private bool _isTrackProcessing;

        /// <summary>
        /// Invoked once leftover moves run out, just before the win popup is shown.
        /// </summary>
        public Action OnAnimationDone;

        private bool _isJewelCraze;
        private DateTime _jewelCrazeStartTime;

        #region Constructors

        public WorkerWin(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _objectsStorage = CellSuperVisor.ObjectStorage;

            _workerPowerUps = CellSuperVisor.GetWorkerByType<PowerUps.WorkerPowerUps>() as PowerUps.WorkerPowerUps;

            _levelTarget = CellSuperVisor.LevelTarget;
            // The whole sequence starts from this subscription; OnChange handles board events even
            // before the win to keep _isTrackProcessing current.
            _levelTarget.OnTargetReached += WinActions;

            cellSuperVisor.Changed += OnChange;

            _levelStartEnergyValue = Progress.User.UserStorage.Instance.Energy.TotalValue;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Guarded so the popup and the progress save happen at most once.
        /// </summary>
        private void ShowPopupWin()
        {
            if (_popupWinShown) return;
            _popupWinShown = true;
            var levelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            if (_isJewelCraze)
            {
                var timespan = DateTime.Now - _jewelCrazeStartTime;
                var seconds = (int) timespan.TotalSeconds;
                UnitySingleton<PlatformServices.PlatformServices>.Instance.LogJewelCrazeEnd(levelData.LevelNumber, seconds);
            }
            var score = Scorer<BaseGameObject>.Instance.TotalScoreCount;
            var stars = Scorer<BaseGameObject>.Instance.Stars;
            var diamonds = 0;

            var levelProgress = new LevelProgress(score, stars);
            // The old position must be read from the stored score before UpdateLevelProgress
            // replaces it. A lower position is better, so ratingPosition < oldRatingPosition marks
            // an improved rank.
            var oldRatingPosition = GetRatingPosition(LevelsStorage.Instance.LevelsProgress[levelData.LevelNumber].Score);
            var ratingPosition = GetRatingPosition(score);

            var result = LevelsStorage.Instance.UpdateLevelProgress(levelData.LevelNumber, levelProgress);

            UnitySingleton<CrossPromoManager>.Instance.LevelCompleted(levelData.LevelNumber, diamonds, score);

            RestoreEnergy();

            var levelResult = new GameData.LevelResult
            {
                IsWin = true,
                IsFinished = true,
                TimeOnLevel = (int)(DateTime.Now - GameManager<BaseGameObject>.Instance.LevelStartTime).TotalSeconds,
                Score = score,
                Stars = stars,
                MovesLeft = CellSuperVisor.LevelTarget.MovesLeft,
                MovesBought = CellSuperVisor.LevelTarget.MovesBought,
                BoostsUsed = (CellSuperVisor.GetWorkerByType<WorkerBoosts>() as WorkerBoosts).BoostsUsed,
                HealthLeft = CellSuperVisor.LevelTarget.PlayerEnergy,
                ObjectivesLeft = CellSuperVisor.LevelTarget.ObjectivesRemaining,
                StartObjectives = CellSuperVisor.LevelTarget.StartObjectives,
                StartMoves = CellSuperVisor.LevelTarget.StartMoves,
                StartHealth = CellSuperVisor.LevelTarget.StartHealth,
                IsDailyEventLevel = DailyEventManager.Instance.IsDailyEventLevelAvailable(levelData.LevelNumber) && levelData.IsDailyEventLevel,
            };

            RewardsHelper.AddLevelRewards(levelResult);

            if (levelData.IsDailyEventLevel)
            {
                DailyEventManager.Instance.UpdateLevelProgress(levelData.LevelNumber, levelResult);
            }

            RatingData ratingPassed = null;
            // Uses the value returned by UpdateLevelProgress as a flag; only then is the top
            // total-rating entry looked up and passed on.
            if (result)
            {
                ratingPassed = GetRatingPassed();
            }

            var loseWinNavigationArgs = new LoseWinNavigationArgs(levelData, levelResult, result, ratingPosition < oldRatingPosition, ratingPassed);

            // IsWin is always true here, so the daily-event flag alone picks PopupWin over
            // PopupClaim.
            if (levelData.IsDailyEventLevel && levelResult.IsWin)
            {
                DailyEventManager.Instance.UpdateLevelProgress(levelData.LevelNumber, levelResult);
                var popupWin = UIManager.Instance.CreateNewUIElement<PopupWin>(UIElementType.PopupWin);
                popupWin.Initialize(loseWinNavigationArgs);
            }
            else
            {
                var popupClaim = UIManager.Instance.CreateNewUIElement<PopupClaim>(UIElementType.PopupClaim);
                popupClaim.Initialize(loseWinNavigationArgs);
            }

            _levelTarget.HudController.BlockButtons(true);
        }

        private void RestoreEnergy()
        {
            if (_levelStartEnergyValue > 5)
            {
                Progress.User.UserStorage.Instance.ModifyEnergy(1);
            }
            else
            {
                Progress.User.UserStorage.Instance.ModifyEnergy(1);
            }
        }

        /// <summary>
        /// Counts every visible power-up on the board, whatever created it.
        /// </summary>
        private bool HavePowerUpsCreatedByPlayer()
        {
            var powerUps = Helper.FindAll(_objectsStorage.ObjectsStorageList, e => e.ObjectGroup == ObjectGroupEnum.PowerUps && e.Visible);
            return powerUps.Count > 0;
        }

        private void WinActions()
        {
            var levelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            // Levels below CreateArrowLevel get only bombs as bonus power-ups.
            if (levelData.LevelNumber < GlobalInfo.Instance.PowerUps.CreateArrowLevel)
            {
                _availableAdditionalPowerUpTypes = new[] {ObjectTypeEnum.PowerUpBomb};
            }

            CellSuperVisor.StartCoroutine(StartWinActions());
        }

        private IEnumerator StartWinActions()
        {
            var workerDigging = CellSuperVisor.GetWorkerByType<WorkerDiggings>() as WorkerDiggings;
            // Non-obstacle objects fall at the win speed for the rest of the sequence.
            foreach (var obj in CellSuperVisor.ObjectStorage.ObjectsStorageList)
            {
                if (!obj.IsObstacle)
                {
                    obj.Speed = GameConstants.SpeedGemYWin;
                }
            }

            // Waits until match tracking and digging are idle, so the board is stable before the
            // win flow takes over.
            while (_isTrackProcessing || workerDigging.IsInWork || workerDigging.IsActive)
            {
                yield return null;
            }

            // From here on OnChange and OnChangedCallBack react to board events; before this they
            // return early.
            _targetReached = true;

            CellSuperVisor.BlockMouse();
            CellSuperVisor.LevelTarget.HudController.BlockButtons(true);

            StopWorkersActivity();

            _powerUpsCreatedByPlayer = HavePowerUpsCreatedByPlayer();

            var levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;
            // On levels below LimitedMovesLevel, moves are zeroed, so no bonus rounds run and the
            // popup comes right after the complete banner.
            if (levelNumber < GlobalInfo.Instance.LimitedMovesLevel)
            {
                _levelTarget.Moves = 0;
            }

            // The popup manager runs StartPowerUpsProcessing and the HUD effect callback.
            UnitySingleton<MovingPopupManager>.Instance.AddPopup(MovingPopupHelper.TypeMovingPopup.Complete, _levelTarget.Moves, StartPowerUpsProcessing, PlayJawelCrazeHudEffect);
            // Marks a bonus phase, whose length ShowPopupWin logs, only when moves are left.
            _isJewelCraze = _levelTarget.Moves > 0;
        }

        private void PlayJawelCrazeHudEffect()
        {
            _levelTarget.HudController.JewelCrazeEffect.Play();
        }

        /// <summary>
        /// Subscribes to scroll completion, since ManagePowerUps may start a digging scroll and
        /// defer creation until it ends.
        /// </summary>
        private void StartPowerUpsProcessing()
        {
            CellSuperVisor.Changed += ScrollCompleted;
            _jewelCrazeStartTime = DateTime.Now;
            ProcessPowerUps();
        }

        private void ScrollCompleted(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Game screen scroll completed event")
            {
                CellSuperVisor.BlockMouse();
                CellSuperVisor.StartCoroutine(CreatePowerUpsWithDelay());
            }
        }

        private void StopWorkersActivity()
        {
            var trackChecker = CellSuperVisor.GetWorkerByType<WorkerMatchChecker>() as WorkerMatchChecker;
            trackChecker.StopActivity();

            var scoresFinal = CellSuperVisor.GetWorkerByType<WorkerScoresFinal>() as WorkerScoresFinal;
            scoresFinal.StopActivity();
        }

        /// <summary>
        /// Workers are reset first so detonation starts from default state. Existing power-ups are
        /// destroyed; if there are none, a creation round starts instead.
        /// </summary>
        private void ProcessPowerUps()
        {
            ClearWorkersState();

            var powerUps = Helper.FindAll(_objectsStorage.ObjectsStorageList, e => e.ObjectGroup == ObjectGroupEnum.PowerUps && e.Visible);
            if (powerUps.Count > 0)
            {
                // Power-ups left from play are detonated free. Ones created by a bonus round each
                // cost one move.
                var needUpdateMoves = !_powerUpsCreatedByPlayer;
                DestroyPowerUps(powerUps, needUpdateMoves);
                UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.PowerUpArrow);
            }
            else
            {
                CellSuperVisor.StartCoroutine(CreatePowerUpsWithDelay());
            }
        }

        private void ClearWorkersState()
        {
            foreach (var worker in CellSuperVisor.GetWorkers())
            {
                worker.SetDefaultState();
            }
        }

        /// <summary>
        /// Hands the power-ups to WorkerPowerUps and reopens board updates. Moves drop by the count
        /// when needUpdateMoves is set: 6 power-ups at 9 moves leaves 3.
        /// </summary>
        private void DestroyPowerUps(List<BaseGameObject> powerUps, bool needUpdateMoves = true)
        {
            var count = powerUps.Count;
            _workerPowerUps.Process(powerUps);

            IsActive = false;
            IsInWork = false;
            CellSuperVisor.IsClosedUpdate = false;

            if (needUpdateMoves)
            {
                _levelTarget.Moves -= count;
                UpdateMoves(_levelTarget.Moves);
            }
        }

        private IEnumerator ProcessPowerUpsWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeDestroy);
            var powerUps = Helper.FindAll(_objectsStorage.ObjectsStorageList, e => e.ObjectGroup == ObjectGroupEnum.PowerUps && e.Visible);
            // Rescans each frame until power-ups are visible and nothing is moving, so none are
            // detonated mid-fall.
            while (powerUps.Count == 0 || _GamePlayHelper.IsActiveMovement())
            {
                powerUps = Helper.FindAll(_objectsStorage.ObjectsStorageList, e => e.ObjectGroup == ObjectGroupEnum.PowerUps && e.Visible);
                yield return null;
            }

            ProcessPowerUps();
        }

        private void UpdateMoves(int moves)
        {
            _levelTarget.HudController.UpdateMoves(moves);
        }

        #region Create
        private IEnumerator CreatePowerUpsWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeCreate);
            while (_GamePlayHelper.IsActiveMovement())
            {
                yield return null;
            }

            CreatePowerUps();
        }


        /// <summary>
        /// Each round costs moves. When moves reach zero this ends the whole sequence: it stops the
        /// HUD effect, closes updates and shows the win popup.
        /// </summary>
        private void CreatePowerUps()
        {
            _powerUpsCreatedByPlayer = false;

            var count = 0;
            if (_levelTarget.Moves > 0)
            {
                if (_levelTarget.Moves > _maxCreatedPowerUpsCount)
                {
                    count = _maxCreatedPowerUpsCount;
                }
                else
                {
                    count = _levelTarget.Moves;
                }
            }
            else
            {
                if (OnAnimationDone != null)
                    OnAnimationDone();
                IsActive = false;
                IsInWork = false;
                CellSuperVisor.IsClosedUpdate = true;
                
                _levelTarget.HudController.JewelCrazeEffect.Stop();
                ShowPopupWin();
                return;
            }
            
            _requiredCreatePowerUpsCount = count;

            // Candidate cells are visible gems; each chosen gem is removed from the list so no
            // cell gets two power-ups in one round.
            var points = Helper.FindAll(_objectsStorage.ObjectsStorageList,
                e => e.ObjectGroup == ObjectGroupEnum.Gem && e.Visible);

            for (int i = 0; i < _requiredCreatePowerUpsCount; i++)
            {
                if (points.Count <= 0)
                {
                    // The round then waits for only the power-ups made so far.
                    _requiredCreatePowerUpsCount = i;
                    break;
                }

                var randomProvider = CellSuperVisor.DataProvider.RandomProvider;
                var anyObject = randomProvider.GetRandomInArray(points);
                var type = randomProvider.GetRandomInArray(_availableAdditionalPowerUpTypes);
                // Creation is delayed so the gem's fall effect plays first; OnChange counts each
                // power-up as it is added.
                CellSuperVisor.StartCoroutine(CreatePowerUpWithDelay(anyObject.Coordinates, type));
                points.Remove(anyObject);
                anyObject.PlayJewelCrazeFallEffect();
            }

            UnitySingleton<AudioManager>.Instance.PlaySoundCreate(ObjectTypeEnum.PowerUpArrow);

            IsActive = false;
            IsInWork = false;
            CellSuperVisor.IsClosedUpdate = false;
        }

        private IEnumerator CreatePowerUpWithDelay(Point point, ObjectTypeEnum type)
        {
            yield return new WaitForSeconds(0.4f);
            CreatePowerUp(point, type);
        }

        /// <summary>
        /// The cell's colour is read before its object is destroyed so the power-up keeps it. An
        /// undefined colour gets a random one from the data provider.
        /// </summary>
        private void CreatePowerUp(Point point, ObjectTypeEnum type)
        {
            var cell = CellSuperVisor.Container[point.X, point.Y];
            var color = cell.Color;
            cell.DestroyGamePlayObject();
            if (color == ColorEnum.Undefined)
            {
                color = CellSuperVisor.DataProvider.GetRandomColorInArray_DP();
            }
            BaseGameObject powerUp;
            _objectsStorage.AddGameObject(new ResourceIdentifier(type, color), point, out powerUp, true);
        }
        #endregion Create

        private bool CheckValidationForChangedCallBack()
        {
            return _targetReached;
        }

        #region Update
        protected override void UpdateChangedCallBack(object sender, EventArgs e)
        { }

        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        { }
        #endregion Update

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        { }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// After the win, each "Worker actions completed" event starts the next step: a digging
        /// scroll or a new power-up round.
        /// </summary>
        public override void OnChangedCallBack(object sender, EventArgsGeneric<object> eventArgsGeneric)
        {
            if (!CheckValidationForChangedCallBack())
            {
                return;
            }

            if (eventArgsGeneric.Info == "Worker actions completed")
            {
                CellSuperVisor.StartCoroutine(ManagePowerUps());
            }
        }

        private IEnumerator ManagePowerUps()
        {
            // Waits until movement stops and IsClosedUpdate is set again by the "Stop Game Play
            // Act" event.
            while (_GamePlayHelper.IsActiveMovement() || !CellSuperVisor.IsClosedUpdate)
            {
                yield return null;
            }

            var workerDigging = CellSuperVisor.GetWorkerByType<WorkerDiggings>() as WorkerDiggings;
            // If a digging scroll starts, creation is left to ScrollCompleted once the scroll
            // ends.
            if (workerDigging.StartScrolling())
            {
                DebugLogger.Log("Digging scrolling started");
                CellSuperVisor.IsClosedUpdate = false;
                yield break;
            }
            else
            {
                CellSuperVisor.StartCoroutine(CreatePowerUpsWithDelay());
            }
        }

        private void OnChange(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Track Start Work Event")
            {
                _isTrackProcessing = true;
            }

            if (e.Info == "Track Stop Work Event")
            {
                _isTrackProcessing = false;
            }

            if (!CheckValidationForChangedCallBack())
            {
                return;
            }

            if (e.Info == "Stop Game Play Act")
            {
                CellSuperVisor.IsClosedUpdate = true;
            }

            if (e.Info == "Add Game Object Event")
            {
                e.GemObjectSender.Speed = GameConstants.SpeedGemYWin;
                // Counts only arrows and bombs. When the round's required number has arrived, the
                // counter resets and detonation is scheduled.
                if (IsAdditionalPowerUp(e.GemObjectSender))
                {
                    _currentCreatePowerUpsCount++;
                    if (_requiredCreatePowerUpsCount == _currentCreatePowerUpsCount)
                    {
                        _currentCreatePowerUpsCount = 0;
                        CellSuperVisor.StartCoroutine(ProcessPowerUpsWithDelay());
                    }
                    
                }
            }
        }

        #endregion Public Methods
        #region Add powerups
        private ObjectTypeEnum[] _availableAdditionalPowerUpTypes = new []{ObjectTypeEnum.PowerUpArrow, ObjectTypeEnum.PowerUpBomb};

        private bool IsAdditionalPowerUp(BaseGameObject obj)
        {
            var type = obj.ObjectType;
            if (type == ObjectTypeEnum.PowerUpArrow || type == ObjectTypeEnum.PowerUpBomb)
                return true;
            return false;
        }
        #endregion
        #region Rating
        /// <summary>
        /// Starts at the list size and steps down once for each entry with a strictly lower score,
        /// not below 0. With scores 500, 300, 100 and a score of 350, the result is 3 − 2 = 1. It
        /// returns 0 when not logged in or when the level has no cached rating.
        /// </summary>
        private int GetRatingPosition(int score)
        {
            if (!ServerTools.Instance.IsLogged)
                return 0;

            if (!RatingCache.Instance.LevelsRating.ContainsKey(GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber)) return 0;

            var list = RatingCache.Instance.LevelsRating[GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber];

            int ratingPosition = list.Count;

            foreach (var data in list)
            {
                if (score > data.Score && ratingPosition > 0)
                {
                    ratingPosition--;
                }
            }

            return ratingPosition;
        }

        private RatingData GetRatingPassed()
        {
            if (!ServerTools.Instance.IsLogged)
                return null;

            Dictionary<int, List<RatingData>> dictionary = RatingCache.Instance.TotalRating;

            var levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber;

            if (!RatingCache.Instance.TotalRating.ContainsKey(levelNumber)) return null;

            if (!dictionary.ContainsKey(levelNumber)) return null;

            var list = dictionary[levelNumber];

            // Sorts the cached list in place by score, highest first, and returns its top entry.
            list.Sort((e1, e2) => e2.Score - e1.Score);
            return list[0];
        }

        #endregion Rating
    }
}
