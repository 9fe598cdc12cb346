/*
 * Holds the limits every level goal shares: moves or a countdown, player energy, and the HUD that
 * shows them. Init copies the limits from LevelData, sets up the HUD, subscribes Process to
 * CellSuperVisor.Changed and looks up the dragon and final-score workers. Process reacts to event
 * strings: game start unlocks input and may start the timer, a track start spends a move, and a
 * track stop applies dragon damage and checks for failure. On failure OnFail fires and the target
 * unsubscribes until RestoreRunOutLimit adds moves, energy or time and subscribes again.
 * Subclasses supply the objectives and IsTargetReached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget
{
    public abstract class BaseLevelTarget
    {
        private WorkerDragons _workerDragons;
        private WorkerScoresFinal _workerScoresFinal;
        private int _moves;
        /// <summary>
        /// Set on game start while a tutorial is shown, so that the tutorial-completed event
        /// unlocks the pause and moves buttons only in that case.
        /// </summary>
        private bool _waitTutorialCompletedEvent;
        private int _levelNumber;

        public Action OnTargetReached;
        public Action OnFail;
        public abstract Dictionary<string, object> ObjectivesRemaining { get; }
        public abstract void InitStartObjectives();

        public LevelRestrictionEnum LevelRestriction { get; protected set; }
        public int Seconds { get; protected set; }
        public int MovesLeft { get; protected set; }
        public int MovesBought { get; protected set; }

        /// <summary>
        /// Clamped at zero on every write, so subtracting more moves than remain gives 0 rather
        /// than a negative count.
        /// </summary>
        public int Moves
        {
            get { return _moves; }
            set
            {
                _moves = value;
                if (_moves < 0) { _moves = 0; }
            }
        }

        public int PlayerEnergy { get; set; }
        public int MaxPlayerEnergy { get; protected set; }
        public HudController HudController { get; protected set; }

        public Dictionary<string, object> StartObjectives { get; protected set; }
        public int StartMoves { get; protected set; }
        public int StartHealth { get; protected set; }

        /// <summary>
        /// Order matters: InitHudController reads PlayerEnergy, Seconds and Moves, so they are set
        /// above it. Moves and Seconds both take RestrictionValue; LevelRestriction decides which
        /// of the two is used.
        /// </summary>
        public virtual void Init(LevelData data)
        {
            _levelNumber = data.LevelNumber;
            InitScoresForStars(data);

            PlayerEnergy = data.PlayerHp;
            MaxPlayerEnergy = PlayerEnergy;
            LevelRestriction = data.RestrictionType;
            Moves = data.RestrictionValue;
            Seconds = data.RestrictionValue;
            MovesBought = 0;

            InitHudController(data);
            Subscribe();
            InitDragonWorker();
        }

        public virtual void Process(object sender, BaseGameObjectEventArgs e)
        {
            switch (e.Info)
            {
                // The scroll event refreshes damage before the IsTargetReached check, so it still
                // runs after the goal is met; every event handled below is ignored once the target
                // is reached.
                case "Game screen scroll completed event":
                    UpdateDamage();
                    break;
            }

            if (IsTargetReached()) { return; }

            if (e.Info == EventMessages.EventTutorialCompleted && _waitTutorialCompletedEvent)
            {
                HudController.BlockPauseButton(false);
                HudController.BlockMovesButton(false);
            }

            // Input is unlocked on game start, but while a tutorial is showing the pause and moves
            // buttons stay locked until the tutorial-completed event.
            if (e.Info == "Game started event")
            {
                HudController.BlockButtons(false);
                if (TutorialManager.Instance.IsShow)
                {
                    _waitTutorialCompletedEvent = true;
                    HudController.BlockPauseButton(true);
                    HudController.BlockMovesButton(true);
                }
                CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
                UpdateDamage();
                if (LevelRestriction == LevelRestrictionEnum.Time)
                {
                    HudController.Timer.Launch();
                }
            }

            if (e.Info == "Track Start Work Event")
            {
                UpdateMoves();
            }

            // Energy is reduced before the fail check, so damage from this track can end the
            // level. MovesLeft records the moves remaining at the moment of failure.
            if (e.Info == "Track Stop Work Event")
            {
                UpdatePlayerEnergy();
                UpdateDamage();

                if (IsFail())
                {
                    if (OnFail != null) { OnFail(); }
                    UnSubscribe();
                    MovesLeft = Moves;
                }
            }
        }

        /// <summary>
        /// Finds the scene's HudController and locks its buttons until the game-started event
        /// unlocks them.
        /// </summary>
        public void InitHudController(LevelData data)
        {
            HudController = UnityEngine.Object.FindObjectOfType<HudController>();
            HudController.Initialize(data);
            HudController.BlockButtons(true);
            InitHudControllerElements();
            _levelNumber = data.LevelNumber;
        }

        public void InitDragonWorker()
        {
            _workerDragons = CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerDragons>() as WorkerDragons;
            _workerScoresFinal = CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerScoresFinal>() as WorkerScoresFinal;
        }

        /// <summary>
        /// Time levels hide the moves counter and wire the timer's timeout to OnFail and
        /// UnSubscribe. OnFail is added by its value at this moment, so handlers assigned to OnFail
        /// afterwards are not reached through the timer.
        /// </summary>
        public virtual void InitHudControllerElements()
        {
            HudController.InitEnergyBar(PlayerEnergy);

            if (LevelRestriction == LevelRestrictionEnum.Time)
            {
                HudController.HideMovesContent();
                HudController.Timer.Init(Seconds);
                HudController.Timer.OnTimeOut += OnFail;
                HudController.Timer.OnTimeOut += UnSubscribe;
            }
            else
            {
                HudController.HideTimerContent();
                HudController.UpdateMoves(Moves);
            }
        }

        /// <summary>
        /// Levels numbered below GlobalInfo.LimitedMovesLevel never spend moves. Otherwise one move
        /// is taken while any remain; for example 1 becomes 0 and the HUD shows 0.
        /// </summary>
        public void DecreaseMoves()
        {
            if (_levelNumber < GlobalInfo.Instance.LimitedMovesLevel) { return; }

            if (Moves > 0)
            {
                Moves--;
                HudController.UpdateMoves(Moves);
            }
        }

        public void IncreaseMoves(int value)
        {
            Moves += value;
            HudController.UpdateMoves(Moves);
        }

        public bool MovesAvailable() { return (Moves > 0); }

        /// <summary>
        /// Only Moves-restricted levels spend a move here; on time levels this path leaves Moves at
        /// its starting value.
        /// </summary>
        public void UpdateMoves()
        {
            if (LevelRestriction == LevelRestrictionEnum.Moves) { DecreaseMoves(); }
        }

        public virtual bool IsTargetReached() { return false; }

        /// <summary>
        /// Fails when no moves remain or energy is 0 or less; subclasses may override this with
        /// other conditions.
        /// </summary>
        public virtual bool IsFail() { return !MovesAvailable() || IsEnergyOver(); }

        public bool IsEnergyOver() { return PlayerEnergy <= 0; }

        /// <summary>
        /// Subtracts the dragons' total damage and clamps at 0. With damage, for example 10 energy
        /// and 3 damage, the bar shows 7 after a 0.5 s delay with a hit effect; with no damage the
        /// bar updates at once. The coroutine runs on CellSuperVisor because this class has no
        /// MonoBehaviour base.
        /// </summary>
        protected void UpdatePlayerEnergy()
        {
            int value = _workerDragons.TotalDamage;
            PlayerEnergy -= value;
            if (PlayerEnergy < 0) { PlayerEnergy = 0; }

            if (value > 0)
            {
                CellSuperVisor.CellSuperVisor.Instance.StartCoroutine(UpdatePlayerEnergyWithDelay());
            }
            else
            {
                HudController.UpdateEnergyBar(PlayerEnergy);
            }
        }

        private IEnumerator UpdatePlayerEnergyWithDelay()
        {
            yield return new WaitForSeconds(0.5f);
            HudController.UpdateEnergyBar(PlayerEnergy);
            HudController.PlayHitEffect();
        }

        public void UpdateDamage() { HudController.UpdateDamage(_workerDragons.MaxDamage); }

        /// <summary>
        /// Removing before adding leaves a single Process handler from this target even when
        /// Subscribe runs again, as RestoreRunOutLimit does after a failure.
        /// </summary>
        public void Subscribe()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed -= Process;
            CellSuperVisor.CellSuperVisor.Instance.Changed += Process;
        }

        /// <summary>
        /// Also asks the grid manager to drop its input-unblock subscription.
        /// </summary>
        public void UnSubscribe()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed -= Process;
            UnsubscribeUnblockInput();
        }

        public void UnsubscribeUnblockInput()
        {
            Managers.GameManager<GameObjects.BaseGameObjects.BaseGameObject>.Instance.
                      GridManagerInstance.UnsubscribeUnblockInput();
        }

        /// <summary>
        /// Resets the earned stars to 0 before loading this level's star score thresholds.
        /// </summary>
        protected void InitScoresForStars(LevelData data)
        {
            Scorer<GameObjects.BaseGameObjects.BaseGameObject>.Instance.Stars = 0;
            Scorer<GameObjects.BaseGameObjects.BaseGameObject>.Instance.SetScoresForStars(data.Stars);
        }

        protected void AddObjectiveBonus()
        {
            _workerScoresFinal.AddObjectiveBonus();
        }

        /// <summary>
        /// Checks time, then moves, then energy, and the first match wins, so 0 moves with 0 energy
        /// reports Moves. When none match it also returns Moves.
        /// </summary>
        public LevelFailEnum GetFailType()
        {
            if (LevelRestriction == LevelRestrictionEnum.Time && HudController.Timer.TimeIsOver())
            {
                return LevelFailEnum.Time;
            }
            
            if (!MovesAvailable())
            {
                return LevelFailEnum.Moves;
            }

            if (IsEnergyOver())
            {
                return LevelFailEnum.Health;
            }

            return LevelFailEnum.Moves;
        }

        /// <summary>
        /// Restores whichever limit GetFailType reports as exhausted.
        /// </summary>
        public void RestoreRunOutLimit(int additionalValue)
        {
            LevelFailEnum type = GetFailType();
            RestoreRunOutLimit(type, additionalValue);
        }

        /// <summary>
        /// Restore run out limit of player (health, moves or time) 
        /// </summary>
        /// <param name="Value"> Type of affected property </param>
        /// <param name="additionalValue"> Additional value </param>
        public void RestoreRunOutLimit(LevelFailEnum Value, int additionalValue)
        {
            // Buying moves also clears IsClosedUpdate, counts the purchase and refills energy to
            // the MaxPlayerEnergy of the supervisor's current LevelTarget. Every branch ends by
            // subscribing again, since failure unsubscribed Process.
            if (Value == LevelFailEnum.Moves)
            {
                Moves += additionalValue;
                HudController.UpdateMoves(Moves);
                CellSuperVisor.CellSuperVisor.Instance.IsClosedUpdate = false;
                MovesBought++;
                PlayerEnergy = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MaxPlayerEnergy;
            }
            else
                if (Value == LevelFailEnum.Health)
                {
                    if (PlayerEnergy < CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MaxPlayerEnergy)
                    {
                        PlayerEnergy = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MaxPlayerEnergy;
                    }
                    HudController.UpdateEnergyBar(additionalValue);
            }
            else
                    if (Value == LevelFailEnum.Time)
                {
                    // The timer is reset and restarted with additionalValue seconds.
                    HudController.Timer.Reset();
                    HudController.Timer.Init(additionalValue);
                    HudController.Timer.Launch();
            }

            Subscribe();
        }

        /// <summary>
        /// Snapshots the objectives, moves and energy as the values at the start of play.
        /// </summary>
        public virtual void InitStartPlayerProperties()
        {
            InitStartObjectives();
            StartMoves = Moves;
            StartHealth = PlayerEnergy;
        }
    }
}
