/*
 * Keeps a DimX by DimY grid of Cell objects in step with the game objects in the object storage,
 * with row 0 at the bottom and new objects entering from row DimY above the grid. While updates
 * are open, each frame moves movable objects down into empty cells, slides them diagonally around
 * obstacles, pulls in objects from above the grid or from emitters, and marks empty cells that
 * nothing can reach as locked. InitInstance builds the single instance and wires it to the object
 * storage, a DataProvider, a play helper, a fixed set of workers linked to each other through
 * their Changed events, and a level target. Game object events are observed and re-raised through
 * Changed as text-tagged events. A "Start Move" event starts a wait that ends in
 * StopGameplayActMovements, which raises the track stop events once the grid and the workers are
 * idle. A level failure leads to either an out-of-limit popup or the lose popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game;
using Assets.Scripts.Game.DataProvider;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Game.GameplayWorkers.PowerUps;
using Assets.Scripts.Game.GameplayWorkers.PowerUps.ComboMode;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.CellSuperVisor.Helpers;
using Assets.Scripts.Server.DailyEvent;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.CellSuperVisor
{
    /// <summary>
    /// Manager of the grid of the game as well as its filling
    /// </summary>
    internal class CellSuperVisor : MonoBehaviour, ICellSuperVisor
    {
        #region Events
        /// <summary>
        /// Raised only through OnChanged, which puts the event text and the sending object into the
        /// args; the position passed to OnChanged is not carried in them.
        /// </summary>
        public event EventHandler<BaseGameObjectEventArgs> Changed;
        /// <summary>
        /// Raised at the end of every Update frame in which updates are open.
        /// </summary>
        public event EventHandler UpdateChanged;
        /// <summary>
        /// Raised once per PreUpdateManage call, after PlayActMode has been chosen for the new act.
        /// </summary>
        public event EventHandler PreUpdateChanged;
        #endregion

        #region Private Fields
        private IObjectStorage<BaseGameObject> _objectStorage;
        private Scorer<BaseGameObject> _scorer;
        private GridDimension _gridDimension;
        /// <summary>
        /// Shared single instance; assigned by Awake and InitInstance, cleared by DestroyInstance
        /// so the next InitInstance builds a fresh supervisor.
        /// </summary>
        private static CellSuperVisor _instance;
        /// <summary>
        /// Indexed [x, y] with y = 0 as the bottom row: objects fall towards y - 1, and new ones
        /// arrive from y = DimY, just above the top row DimY - 1.
        /// </summary>
        private Cell[,] _container;
        private GamePlayMode _playMode;
        /// <summary>
        /// Feature flags taken from the object storage; IsGameFeatureParticipate uses the indexer,
        /// so asking for a feature that is not a key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<GameFeatureTypeEnum, bool> _dictionaryParamArray;
        #endregion

        #region Private Fields

        /// <summary>
        /// True while any cell reports IsAtMoving; recomputed at the end of every
        /// FillGridIfPossible pass.
        /// </summary>
        private bool _flagIsActive;
        /// <summary>
        /// Starts true, so Update does nothing until other code sets IsClosedUpdate to false;
        /// PreUpdateManage, OnFail and DestroyInstance set it back to true.
        /// </summary>
        private bool _flagIsClosedUpdate = true;
        /// <summary>
        /// Set while a WaitWhileMovement coroutine is pending, so a burst of "Start Move" events
        /// starts only one wait; cleared by StopGameplayActMovements and PreUpdateManage.
        /// </summary>
        private bool _flagWaitingEndAct;
        /// <summary>
        /// Set while a WaitStopTrack coroutine runs, so StopGameplayActMovements and
        /// CheckTrackState never start a second one; the coroutine clears it when it ends.
        /// </summary>
        private bool _flagWaitingStopTrack;
        /// <summary>
        /// Set by PreUpdateManage and cleared when WaitStopTrack raises "Track Stop Work Event";
        /// while false, WaitStopTrack raises "Stop Game Play Act" instead.
        /// </summary>
        private bool _flagIsTrackStarted;
        private GamePlayActMode _playActMode = GamePlayActMode.Undefined;

        /// <summary>
        /// Points and objects of the current track are set from outside; TrackedObjects feeds match
        /// logging and act-mode selection in PreUpdateManage.
        /// </summary>
        private List<Point> _trackedPoints;
        private List<BaseGameObject> _trackedObjects;
        private ColorEnum _trackColor;

        private IRepositoryWorkers<BaseWorker> _workersRepository;

        /// <summary>
        /// Cached worker references, kept after InitWorkersAndSubscribe so the Changed links
        /// between workers can be wired without further lookups.
        /// </summary>
        private BaseWorker _workerScoresFinal;
        private IGamePlayHelper<BaseGameObject> _helper;
        private BaseWorker _workerPowerUpsCombo;

        private DataProvider _dataProvider;
        /// <summary>
        /// Chooses what Update drives each frame: CellUpdate on every cell for CellUpdates,
        /// CustomUpdate on every stored object for ObjectStorage.
        /// </summary>
        private UpdateModeEnum _updateMode;
        private BaseLevelTarget _levelTarget;

        #endregion

        #region Private Methods

        /// <summary>
        /// Re-raises a game object's own event text as a supervisor Changed event; only the texts
        /// checked below are forwarded, and the rest are dropped.
        /// </summary>
        private void SetVisualCellState(object sender, EventArgsSimple e)
        {
            var senderObject = (BaseGameObject)sender;

            // A move start is reported only for objects inside the grid rows that are not in their
            // own track list, so objects falling in from above the grid stay silent until they
            // arrive.
            if (e.Info == "Start Move Game Object" && !senderObject.IsAtOwnTrackList && senderObject.CoordinateY < _gridDimension.DimY)
            {
                OnChanged("Start Move Game Object", senderObject.Coordinates, senderObject);
            }

            if (senderObject.IsWithFallEffect)
            {
                if (e.Info == "Move Bottom End Event" || e.Info == "Move To Position End")
                {
                    if (!senderObject.IsAtOwnTrackList)
                        OnChanged("Move To Position End", senderObject.Coordinates, senderObject);
                }
            }
            else
            {
                if (e.Info == "Move Bottom End Event" || e.Info == "Move To Position End")
                {
                    if (!senderObject.IsAtOwnTrackList)
                        OnChanged("Move To Position End", senderObject.Coordinates, senderObject);
                }
            }
            if (e.Info == "Game Object collected Event")
            {
                OnChanged("Game Object collected Event", senderObject.Coordinates, senderObject);
            }
            if (e.Info == "Game Object scoress added event")
            {
                OnChanged("Game Object scoress added event", senderObject.Coordinates, senderObject);
            }
            // Damage start and completion are forwarded with the object's own text unchanged.
            if (e.Info == "Game Object Damage processing started" || e.Info == "Game Object Damage processing completed")
            {
                OnChanged(e.Info, senderObject.Coordinates, senderObject);
            }
        }

        /// <summary>
        /// Runs during AddComponent in InitInstance, so _instance already refers to the new
        /// component before InitInstance assigns it again.
        /// </summary>
        private void Awake()
        {
            if (_instance == this)
            {
                DestroyImmediate(gameObject);
                return;
            }
            _instance = this;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Iniitalization of the CellSuperVisor instance as singleton
        /// </summary>
        /// <param name="objectStorage">Storage of the game objects</param>
        /// <param name="levelData">Level data holding the game grid size</param>
        public static ICellSuperVisor InitInstance(IObjectStorage<BaseGameObject> objectStorage, LevelData levelData)
        {
            // Only the first call builds anything; later calls return the existing instance and
            // ignore both arguments until DestroyInstance clears it.
            if (_instance == null)
            {
                // The supervisor lives on its own new GameObject so that Unity calls its Update,
                // Awake and coroutines.
                _instance = new GameObject("CellSuperVisor").AddComponent<CellSuperVisor>();
                IEqualityComparer<Point> comparerPoint = new ComparerPoint();
                _instance._gridDimension = levelData.PlayDimension;
                _instance._scorer = Scorer<BaseGameObject>.Instance;
                _instance._objectStorage = objectStorage;
                // From here on, object storage add and remove events reach OnChangedCallBack,
                // which writes into the container created by InitContainer.
                _instance._objectStorage.Changed += _instance.OnChangedCallBack;
                _instance._dictionaryParamArray = objectStorage.DictionaryParamArray;
                _instance.InitContainer();
                _instance._dataProvider = new DataProvider(_instance._objectStorage, _instance);
                _instance._helper = new GamePlayHelper<BaseGameObject>(_instance);
                // Workers must exist before InitAndSubscribeWorkerWin, which looks up
                // WorkerPowerUps in the repository; the level target is created in between.
                _instance.InitWorkersAndSubscribe(levelData);
                _instance.InitLevelTarget(levelData);
                _instance.InitAndSubscribeWorkerWin();

            }
            return _instance;
        }

        public GamePlayMode PlayMode
        {
            get { return _playMode; }
            set { _playMode = value; }
        }

        public UpdateModeEnum UpdateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Instance of the CellSuperVisor class
        /// </summary>
        public static ICellSuperVisor Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Game grid dimension
        /// </summary>
        public GridDimension GridDimension
        {
            get { return _gridDimension; }
        }

        public List<Point> TrackedPoints
        {
            get { return _trackedPoints; }
            set { _trackedPoints = value; }
        }

        public List<BaseGameObject> TrackedObjects
        {
            get { return _trackedObjects; }
            set { _trackedObjects = value; }
        }

        public ColorEnum TrackColor
        {
            get { return _trackColor; }
            set { _trackColor = value; }
        }

        public Cell[,] Container
        {
            get { return _container; }
        }

        public IObjectStorage<BaseGameObject> ObjectStorage
        {
            get { return _objectStorage; }
        }

        public DataProvider DataProvider
        {
            get { return _dataProvider; }
        }

        /// <summary>
        /// Reflects the last CheckStopMovingActivity result, not a live scan of the cells.
        /// </summary>
        public bool IsActiveObjects
        {
            get { return _flagIsActive; }
        }

        public Scorer<BaseGameObject> Scorer
        {
            get { return _scorer; }
        }

        /// <summary>
        /// The setter logs every change, while internal code that writes _flagIsClosedUpdate
        /// directly does not log it.
        /// </summary>
        public bool IsClosedUpdate
        {
            get { return _flagIsClosedUpdate; }
            set
            {
                _flagIsClosedUpdate = value;
                DebugLogger.Log("IsClosedUpdate = " + value);
            }
        }

        public bool IsComboMode { get; set; }

        public IGamePlayHelper<BaseGameObject> PlayHelper
        {
            get { return _helper; }
        }

        /// <summary>
        /// Only PreUpdateManage and SetUndefinedActMode change the mode.
        /// </summary>
        public GamePlayActMode PlayActMode
        {
            get
            {
                return _playActMode;
            }
            private set
            {
                _playActMode = value;
            }
        }

        public BaseLevelTarget LevelTarget
        {
            get { return _levelTarget; }
            set { _levelTarget = value; }
        }

        /// <summary>
        /// Lookups go straight to the workers repository; WorkerWin is only found after
        /// InitAndSubscribeWorkerWin has run.
        /// </summary>
        public IParticipate GetWorkerByType(Type type)
        {
            return this._workersRepository.GetByType(type);
        }

        public IParticipate GetWorkerByType<T>()
        {
            return this._workersRepository.GetByType<T>();
        }

        public IEnumerable<BaseWorker> GetWorkers()
        {
            return this._workersRepository.GetAll();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a feature missing from the storage's flag dictionary,
        /// rather than returning false.
        /// </summary>
        public bool IsGameFeatureParticipate(GameFeatureTypeEnum featureType)
        {
            return _dictionaryParamArray[featureType];
        }

        #endregion

        #region LevelTargetRegion

        /// <summary>
        /// The factory picks the target class from the level type; handlers are attached before
        /// Init, so events raised during Init already reach OnFail and OnTargetReached.
        /// </summary>
        private void InitLevelTarget(LevelData data)
        {
            LevelTarget = UnitySingleton<LevelTargetFactory>.Instance.CreateLevelTarget(data.LevelType);
            LevelTarget.OnFail += OnFail;
            LevelTarget.OnTargetReached += OnTargetReached;
            LevelTarget.Init(data);
        }

        /// <summary>
        /// Closing updates stops all grid filling and track checks in Update before any popup is
        /// shown.
        /// </summary>
        private void OnFail()
        {
            DebugLogger.Log("=====================Fail=====================");

            IsClosedUpdate = true;
            ShowFailPopup();
        }

        /// <summary>
        /// Only turns off the HUD's critical animations; UnBlockMouse checks IsTargetReached
        /// separately and keeps input blocked from then on.
        /// </summary>
        private void OnTargetReached()
        {
            _levelTarget.HudController.DisableCriticalAnimations();

            DebugLogger.Log("=====================Target Reached=====================");
        }

        private void ShowFailPopup()
        {
            ShowPopupOutOfLimit();
        }

        /// <summary>
        /// Builds the final LevelResult for a lost level, records rewards, pauses the game and
        /// opens the lose popup with navigation args marked as not won.
        /// </summary>
        public void ShowPopupLose()
        {
            _levelTarget.HudController.DisableCriticalAnimations();

            var data = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            // TimeOnLevel truncates to whole seconds: a level started 95.8 seconds ago records 95.
            // IsDailyEventLevel needs both the daily event manager's check and the level data's
            // own flag.
            var result = new LevelResult
                         {
                             IsWin = false,
                             IsFinished = true,
                             TimeOnLevel =
                                 (int)(DateTime.Now - GameManager<BaseGameObject>.Instance.LevelStartTime).TotalSeconds,
                             Score = _scorer.TotalScoreCount,
                             Stars = _scorer.Stars,
                             MovesLeft = LevelTarget.MovesLeft,
                             MovesBought = LevelTarget.MovesBought,
                             BoostsUsed = (GetWorkerByType<WorkerBoosts>() as WorkerBoosts).BoostsUsed,
                             HealthLeft = LevelTarget.PlayerEnergy,
                             ObjectivesLeft = LevelTarget.ObjectivesRemaining,
                             StartObjectives = LevelTarget.StartObjectives,
                             StartMoves = LevelTarget.StartMoves,
                             StartHealth = LevelTarget.StartHealth,
                             IsDailyEventLevel = DailyEventManager.Instance.IsDailyEventLevelAvailable(data.LevelNumber) && data.IsDailyEventLevel
                         };

            // Rewards are added from the result before the popup opens, so they are recorded even
            // if the popup is never used.
            RewardsHelper.AddLevelRewards(result);

            var args = new LoseWinNavigationArgs(data, result, false);

            // The game is paused before the popup is created.
            GameManager<BaseGameObject>.Pause(true);
            var popupLose = UIManager.Instance.CreateNewUIElement<PopupLose>(UIElementType.PopupLose, true, false);
            popupLose.Initialize(args);
        }

        /// <summary>
        /// Maps the fail reason to the purchase that would let the player continue; if that
        /// purchase exists and is available the out-of-limit popup is shown, otherwise the level
        /// ends at once with the lose popup.
        /// </summary>
        private void ShowPopupOutOfLimit()
        {
            LevelFailEnum reason = _levelTarget.GetFailType();
            PurchaseType purchase = PopupOutOfLimit.GetContinuePurchaseType(reason);

            Purchase refill = PurchaseStorage.Instance.GetPurchase(purchase);
            if (refill != null && refill.IsAvailable)
            {
                var popupOutoOfLimit = UIManager.Instance.CreateNewUIElement<PopupOutOfLimit>(UIElementType.PopupOutOfLimit, true, false);
            }
            else
            {
                ShowPopupLose();
            }
        }
        #endregion

        #region Workers
        /// <summary>
        /// Builds every gameplay worker except WorkerWin, then has most of them subscribe to the
        /// pre-update and update phases and links their Changed events; each GetByType call returns
        /// the instance added above.
        /// </summary>
        private void InitWorkersAndSubscribe(LevelData levelData)
        {
            _workersRepository = new WorkersRepository<BaseWorker>(this);

            // Workers are added in this order, and GetAll hands them back for the activity checks
            // and DestroyWorkers.
            _workersRepository.Add(new WorkerDynamicCounter(this));
            _workersRepository.Add(new WorkerPowerUps(this));
            _workersRepository.Add(new WorkerPowerUpsCombo(this));
            _workersRepository.Add(new WorkerEggs(this));
            _workersRepository.Add(new WorkerDragonlings(this));
            _workersRepository.Add(new WorkerDragons(this));
            _workersRepository.Add(new WorkerCapturedDragonlings(this));
            _workersRepository.Add(new WorkerLeapingDragon(this));
            _workersRepository.Add(new WorkerPrison(this));
            _workersRepository.Add(new WorkerLostDragonlings(this));
            _workersRepository.Add(new WorkerSlimes(this));
            _workersRepository.Add(new WorkerRoaster(this));
            _workersRepository.Add(new WorkerMovingObstacle(this));
            _workersRepository.Add(new WorkerDiggings(this,levelData));
            _workersRepository.Add(new WorkerCreatorPowerUp(this,levelData));
            _workersRepository.Add(new WorkerScoresFinal(this));
            _workersRepository.Add(new WorkerMatchChecker(this));
            _workersRepository.Add(new WorkerBoosts(this));

            // Pre-update subscriptions are made in this order, with WorkerScoresFinal last;
            // WorkerDynamicCounter and WorkerMatchChecker get no pre-update subscription.
            _workersRepository.GetByType<WorkerBoosts>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerCreatorPowerUp>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerEggs>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerDragonlings>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerDragons>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerCapturedDragonlings>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerLeapingDragon>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerPrison>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerLostDragonlings>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerSlimes>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerRoaster>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerMovingObstacle>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerDiggings>().SubscribePreUpdate();

            _workersRepository.GetByType<WorkerPowerUps>().SubscribePreUpdate();
            _workersRepository.GetByType<WorkerPowerUpsCombo>().SubscribePreUpdate();

            _workersRepository.GetByType<WorkerScoresFinal>().SubscribePreUpdate();

            // Only these eight workers subscribe to the update phase.
            _workersRepository.GetByType<WorkerRoaster>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerLeapingDragon>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerCapturedDragonlings>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerEggs>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerDragonlings>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerDiggings>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerMatchChecker>().SubscribeUpdate();
            _workersRepository.GetByType<WorkerBoosts>().SubscribeUpdate();

            _workerPowerUpsCombo = _workersRepository.GetByType<WorkerPowerUpsCombo>();
            _workerScoresFinal = _workersRepository.GetByType<WorkerScoresFinal>();

            // WorkerScoresFinal's Changed event fans out to the slime, dragonling, egg, digging
            // and power-up workers and to each combo sub-worker.
            var workerSlimesLink = _workersRepository.GetByType<WorkerSlimes>();
            _workerScoresFinal.Changed += workerSlimesLink.OnChangedCallBack;

            var workerDragonlingsLink = _workersRepository.GetByType<WorkerDragonlings>();
            _workerScoresFinal.Changed += workerDragonlingsLink.OnChangedCallBack;

            var workerEggsLink = _workersRepository.GetByType<WorkerEggs>();
            _workerScoresFinal.Changed += workerEggsLink.OnChangedCallBack;

            var workerDiggingsLink = _workersRepository.GetByType<WorkerDiggings>();
            _workerScoresFinal.Changed += workerDiggingsLink.OnChangedCallBack;

            // Diggings, power-ups and every combo sub-worker also report back to
            // WorkerScoresFinal, so these pairs are linked both ways.
            workerDiggingsLink.Changed += _workerScoresFinal.OnChangedCallBack;

            var workerPowerUpsLink = _workersRepository.GetByType<WorkerPowerUps>();
            _workerScoresFinal.Changed += workerPowerUpsLink.OnChangedCallBack;
            workerPowerUpsLink.Changed += _workerScoresFinal.OnChangedCallBack;

            // Combo sub-workers are found through WorkerPowerUpsCombo's own lookup, not through
            // the main repository.
            var workerPowerUpsComboDoubleArrowLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpsComboDoubleArrow>();
            _workerScoresFinal.Changed += workerPowerUpsComboDoubleArrowLink.OnChangedCallBack;
            workerPowerUpsComboDoubleArrowLink.Changed += _workerScoresFinal.OnChangedCallBack;

            var workerPowerUpsComboDoubleBombLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpsComboDoubleBomb>();
            _workerScoresFinal.Changed += workerPowerUpsComboDoubleBombLink.OnChangedCallBack;
            workerPowerUpsComboDoubleBombLink.Changed += _workerScoresFinal.OnChangedCallBack;

            var workerPowerUpsComboArrowBombLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpsComboArrowBomb>();
            _workerScoresFinal.Changed += workerPowerUpsComboArrowBombLink.OnChangedCallBack;
            workerPowerUpsComboArrowBombLink.Changed += _workerScoresFinal.OnChangedCallBack;


            var workerPowerUpComboBombPrismLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpComboBombPrism>();
            _workerScoresFinal.Changed += workerPowerUpComboBombPrismLink.OnChangedCallBack;
            workerPowerUpComboBombPrismLink.Changed += _workerScoresFinal.OnChangedCallBack;

            var workerPowerUpsComboDoublePrismLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpsComboDoublePrism>();
            _workerScoresFinal.Changed += workerPowerUpsComboDoublePrismLink.OnChangedCallBack;
            workerPowerUpsComboDoublePrismLink.Changed += _workerScoresFinal.OnChangedCallBack;

            var workerPowerUpsComboArrowPrismLink = _workerPowerUpsCombo.GetWorkerByType<WorkerPowerUpsComboArrowPrism>();
            _workerScoresFinal.Changed += workerPowerUpsComboArrowPrismLink.OnChangedCallBack;
            workerPowerUpsComboArrowPrismLink.Changed += _workerScoresFinal.OnChangedCallBack;
        }

        /// <summary>
        /// WorkerWin is added after the other workers and listens only to WorkerPowerUps' Changed
        /// event; it gets no pre-update or update subscription here.
        /// </summary>
        private void InitAndSubscribeWorkerWin()
        {
            _workersRepository.Add(new WorkerWin(_instance));
            var winWorkerLink = _instance._workersRepository.GetByType<WorkerWin>();

            _workersRepository.GetByType<WorkerPowerUps>().Changed += winWorkerLink.OnChangedCallBack;
        }

        /// <summary>
        /// Removes the pre-update and update subscriptions of every worker in the repository; the
        /// Changed links made between workers are not undone here.
        /// </summary>
        private void DestroyWorkers()
        {
            foreach (var workerItem in _workersRepository.GetAll())
            {
                workerItem.UnSubscribePreUpdate();
                workerItem.UnSubscribeUpdate();
            }
        }
        #endregion

        #region Private Methods

        #region Pre-Initializations
        /// <summary>
        /// Manage all update process (emulate object storage)
        /// </summary>
        public void PreUpdateManage()
        {
            _flagIsTrackStarted = true;
            OnChanged("Track Start Work Event", Point.Default, null);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogElementsMatch(TrackedObjects);
            // Written through the field, so this close is not logged the way the IsClosedUpdate
            // setter logs it.
            _flagIsClosedUpdate = true;
            PlayActMode = GameConstants.GetGamePlayMode(_trackedObjects, _objectStorage, _helper);
            DebugLogger.Log("Active Mode: " + PlayActMode);
            PreInitialize(PlayActMode);
            // Pre-update handlers run after PlayActMode is set, so they can read the new act's
            // mode.
            OnPreUpdateChanged();
            // Clearing both wait flags lets the next move start a fresh WaitWhileMovement and
            // WaitStopTrack.
            _flagWaitingEndAct = false;
            _flagWaitingStopTrack = false;
        }

        private void PreInitialize(GamePlayActMode playActMode)
        {

        }
        #endregion

        /// <summary>
        /// Callback run after WaitWhileMovement finishes; when no worker is active it does one
        /// capture and fill pass, then either waits for the next move or starts the wait for the
        /// end of the track.
        /// </summary>
        public void StopGameplayActMovements()
        {
            if (!IsWorkersActive())
            {
                CaptureCellTopElement();
                FillGridIfPossible();
            }
            else
            {
                DebugLogger.LogError("check");
            }
            // Anything still moving, a busy cell, or an object that can still move means the act
            // is not over; clearing the flag lets the next "Start Move" start a new wait.
            if (IsActiveObjects || IsBusyCells() || CanMoveObjects())
            {
                _flagWaitingEndAct = false;
                return;
            }
            DebugLogger.Log("EventMovementStopInternalUsing");
            // Unlike CheckTrackState, this path plays the drop sound when the grid settles.
            OnChanged("Movement stop but workers probably still work", Point.Default, null);
            UnitySingleton<AudioManager>.Instance.PlayDropSound();
            if (!_flagWaitingStopTrack)
            {
                _flagWaitingStopTrack = true;
                StartCoroutine(WaitStopTrack());
            }
            _flagWaitingEndAct = false;
        }

        /// <summary>
        /// Polls every frame until no worker is active or in work and no object is moving, then
        /// raises the matching end event once; the flag stays set for one more frame because the
        /// loop yields before ending.
        /// </summary>
        private IEnumerator WaitStopTrack()
        {
            bool isBusy = true;
            while (isBusy)
            {
                isBusy = (IsWorkersActive() || IsWorkersInWork() || IsActiveObjects);

                if (!isBusy)
                {
                    if (_flagIsTrackStarted)
                    {
                        OnChanged("Track Stop Work Event", Point.Default, null);
                        _flagIsTrackStarted = false;
                    }
                    else
                        OnChanged("Stop Game Play Act", Point.Default, null);
                }
                yield return null;
            }
            _flagWaitingStopTrack = false;
        }

        /// <summary>
        /// Fallback run from Update while workers are idle: if nothing is moving and no wait is
        /// pending, and no cell is busy or can still fill, it starts WaitStopTrack without the drop
        /// sound.
        /// </summary>
        private void CheckTrackState()
        {
            if (!(IsActiveObjects || _flagWaitingEndAct || _flagWaitingStopTrack))
            {
                if (IsBusyCells() || CanMoveObjects())
                {
                    return;
                }
                DebugLogger.Log("EventMovementStopInternalUsing");
                OnChanged("Movement stop but workers probably still work", Point.Default, null);
                _flagWaitingStopTrack = true;
                StartCoroutine(WaitStopTrack());

            }
        }

        /// <summary>
        /// Rows start at 1, so a Busy cell in the bottom row does not count here.
        /// </summary>
        private bool IsBusyCells()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 1; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    if (_container[coordinateX, coordinateY].State == CellStateEnum.Busy)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Subscription of workers to container
        /// </summary>
        public void Subscribe()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    var point = new Point(coordinateX, coordinateY);
                    // Positions with no object are only logged, and their cells are left
                    // unchanged.
                    BaseGameObject target = _objectStorage.GetGameObjectByPosition(point, ObjectTypeEnum.ScoreText);
                    
                    if (target != null)
                    {
                        _container[point.X, point.Y].SetGamePlayObject(target);
                        target.Changed += GameObjectObserverWorker;
                    }
                    else
                    {
                        DebugLogger.Log("NULL object: " + point.X + " | " + point.Y);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the act mode to Undefined until the next PreUpdateManage picks one.
        /// </summary>
        public void SetUndefinedActMode()
        {
            PlayActMode = GamePlayActMode.Undefined;
        }

        /// <summary>
        /// Sets both the instance freeze flag and the static block flag on InputHandler.
        /// </summary>
        public void BlockMouse()
        {
            DebugLogger.Log("Mouse Blocked");
            InputHandler.Instance.IsFreezeInput = true;
            InputHandler.BlockInput = true;
        }

        /// <summary>
        /// Does nothing once the level target is reached, so input stays blocked after a win.
        /// </summary>
        public void UnBlockMouse()
        {
            if (_levelTarget.IsTargetReached())
                return;

            DebugLogger.Log("Mouse UnBlocked");
            InputHandler.Instance.IsFreezeInput = false;
            InputHandler.BlockInput = false;
        }

        /// <summary>
        /// Unsubscription of workers from container
        /// </summary>
        public void Unsubscribe()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    if (_container[coordinateX, coordinateY].GamePlayObject != null)
                    {
                        _container[coordinateX, coordinateY].GamePlayObject.Changed -= GameObjectObserverWorker;
                        _container[coordinateX, coordinateY].RemoveGamePlayObject();
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscription of workers from container
        /// </summary>
        public void Unsubscribe(Point position)
        {
            if (_container[position.X, position.Y].GamePlayObject != null)
            {
                _container[position.X, position.Y].GamePlayObject.Changed -= GameObjectObserverWorker;
                _container[position.X, position.Y].RemoveGamePlayObject();
            }
        }

        /// <summary>
        /// Update cells for movements
        /// </summary>
        private void Update()
        {
            if (!_flagIsClosedUpdate)
            {
                if (!IsWorkersActive())
                {
                    CaptureCellTopElement();
                }

                if (UpdateMode == UpdateModeEnum.CellUpdates)
                    UpdateCells();

                // Worker activity is checked again, so a worker that became active during the
                // earlier steps of this frame holds back filling and the track check.
                bool isStorageActive = IsWorkersActive();
                
                if (!isStorageActive)
                {
                    FillGridIfPossible();
                    CheckTrackState();
                }
                if (UpdateMode == UpdateModeEnum.ObjectStorage)
                {
                    foreach (var objectItem in _objectStorage.ObjectsStorageList)
                    {
                        objectItem.CustomUpdate();
                    }
                }

                OnUpdateChanged();
            }
        }
        #region Low Level Update
        /// <summary>
        /// Order matters: objects move down first, then new objects fill top cells that are still
        /// empty, and only then is the moving flag recomputed.
        /// </summary>
        private void FillGridIfPossible()
        {
            MoveBottomNextIfPossibly(); // Move items to bottom if cell below is empty
            AddNewTopElements();
            CheckStopMovingActivity();
        }

        /// <summary>
        /// True as soon as any worker reports IsActive; false for an empty repository.
        /// </summary>
        public bool IsWorkersActive()
        {
            foreach (var worker in _workersRepository.GetAll())
            {
                if (worker.IsActive) return true;
            }
            return false;
        }

        /// <summary>
        /// Same scan as IsWorkersActive but over IsInWork; WaitStopTrack needs both to be false.
        /// </summary>
        public bool IsWorkersInWork()
        {
            foreach (var worker in _workersRepository.GetAll())
            {
                if (worker.IsInWork) return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first moving cell; the flag stays false only if no cell is moving.
        /// </summary>
        private void CheckStopMovingActivity()
        {
            _flagIsActive = false;
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    Cell cellItem = _container[coordinateX, coordinateY];
                    if (cellItem.IsAtMoving)
                    {
                        _flagIsActive = true;
                        return;
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Write new item from up to free place if it is
        /// </summary>
        private void AddNewTopElements()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                var cell = GetBottomCell(coordinateX, _gridDimension.DimY);
                if (cell.State == CellStateEnum.Empty)
                {
                    var onTopOfGridPosition = new Point(coordinateX, _gridDimension.DimY);
                    var newActor = ObjectStorage.GetGameObjectByPosition(onTopOfGridPosition, ObjectTypeEnum.ScoreText);

                    // Runs once, with offset 0: the object waiting at row DimY + 1 moves to row
                    // DimY, so the queue above the grid advances one row.
                    for(int offset = 0; offset != 1; offset++)
                    {
                        var higher = new Point(onTopOfGridPosition.X, onTopOfGridPosition.Y + (1 + offset));
                        var higherObject = ObjectStorage.GetGameObjectByPosition(higher, ObjectTypeEnum.ScoreText);
                        if (higherObject != null)
                        {
                            higherObject.Coordinates = new Point(higher.X, higher.Y - 1);
                        }
                    }
                    

                    if (newActor == null)
                    {
                        newActor = _dataProvider.GetGameObjectForTopAdding(onTopOfGridPosition);
                    }
                    
                    // The object goes into the found cell, which can lie below move-through
                    // obstacles, and Centralize is called on that cell.
                    cell.SetGamePlayObject(newActor);
                    cell.Centralize();
                }
            }
        }

        /// <summary>
        /// Move items to bottom if cell below is empty
        /// </summary>
        private void MoveBottomNextIfPossibly()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 1; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    Cell movableCell = _container[coordinateX, coordinateY];
                    Cell bottomCell = _container[coordinateX, coordinateY - 1];

                    if (movableCell.State == CellStateEnum.Movable && movableCell.IsPreviousMove)
                    {
                        if (bottomCell.State == CellStateEnum.Empty)
                        {
                            bottomCell.SetGamePlayObject(movableCell.GamePlayObject);
                            movableCell.RemoveGamePlayObject();
                            bottomCell.Centralize();
                            continue;
                        }
                        if (bottomCell.State == CellStateEnum.ObstacleMoveThrough)
                        {
                            // GetBottomCell walks down past move-through obstacles and returns row
                            // 0 whatever its state, so the object can skip several rows in one
                            // step.
                            Cell lowerBottomCell = GetBottomCell(coordinateX, coordinateY);

                            if (lowerBottomCell.State == CellStateEnum.Empty)
                            {
                                lowerBottomCell.SetGamePlayObject(movableCell.GamePlayObject);
                                movableCell.RemoveGamePlayObject();
                                lowerBottomCell.Centralize();

                                continue;
                            }
                        }

                        // A diagonal slide past a movable object below is allowed only when the
                        // side neighbour on the current row is an obstacle, since then the
                        // diagonal cell cannot be filled from directly above.
                        if (bottomCell.State == CellStateEnum.Movable)
                        {
                            if (coordinateX > 0)
                            {
                                Cell cellLeftMovable = _container[coordinateX - 1, coordinateY - 1];
                                Cell lowerLeftNeibour = _container[coordinateX - 1, coordinateY];
                                if (lowerLeftNeibour.State == CellStateEnum.Obstacle &&
                                    cellLeftMovable.State == CellStateEnum.Empty)
                                {
                                    cellLeftMovable.SetGamePlayObject(movableCell.GamePlayObject);
                                    movableCell.RemoveGamePlayObject();
                                    cellLeftMovable.Centralize();
                                    continue;
                                }
                            }
                            if (coordinateX < _gridDimension.DimX - 1)
                            {
                                Cell cellRightMovable = _container[coordinateX + 1, coordinateY - 1];
                                Cell lowerRightNeibour = _container[coordinateX + 1, coordinateY];
                                if (lowerRightNeibour.State == CellStateEnum.Obstacle &&
                                    cellRightMovable.State == CellStateEnum.Empty)
                                {
                                    cellRightMovable.SetGamePlayObject(movableCell.GamePlayObject);
                                    movableCell.RemoveGamePlayObject();
                                    cellRightMovable.Centralize();
                                    continue;
                                }
                            }
                        }

                        // With an obstacle straight below, the object may slide into either empty
                        // diagonal cell below, with the left one tried first.
                        if (bottomCell.State == CellStateEnum.Obstacle)
                        {
                            if (coordinateX > 0)
                            {
                                Cell cellNextLeftMovable = _container[coordinateX - 1, coordinateY - 1];
                                if (cellNextLeftMovable.State == CellStateEnum.Empty)
                                {
                                    cellNextLeftMovable.SetGamePlayObject(movableCell.GamePlayObject);
                                    movableCell.RemoveGamePlayObject();
                                    cellNextLeftMovable.Centralize();
                                    continue;
                                }
                            }

                            if (coordinateX < _gridDimension.DimX - 1)
                            {
                                Cell cellNextRightMovable = _container[coordinateX + 1, coordinateY - 1];
                                if (cellNextRightMovable.State == CellStateEnum.Empty)
                                {
                                    cellNextRightMovable.SetGamePlayObject(movableCell.GamePlayObject);
                                    movableCell.RemoveGamePlayObject();
                                    cellNextRightMovable.Centralize();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls CellUpdate on every cell, bottom to top within each column, left column first.
        /// </summary>
        private void UpdateCells()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    Cell cellItem = _container[coordinateX, coordinateY];
                    cellItem.CellUpdate();
                }
            }
        }

        /// <summary>
        /// Fills empty cells below the top row from above. First the cell directly above, past
        /// move-through obstacles, or an emitter supplies an object; then cells under an obstacle
        /// or under a locked empty cell take one from a diagonal cell above. Finally the locked
        /// flags are recomputed, centre columns before the side columns.
        /// </summary>
        private void CaptureCellTopElement()
        {
            CaptureTopElementOnly();

            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY - 1; coordinateY++)
                {
                    Cell movableCell = _container[coordinateX, coordinateY];
                    if (movableCell.State == CellStateEnum.Empty)
                    {
                        Cell topCell = _container[coordinateX, coordinateY + 1];

                        //Top rounding moving
                        if (topCell.State == CellStateEnum.Obstacle || (topCell.State == CellStateEnum.Empty && topCell.IsLocked))
                        {
                            if (coordinateX > 0)
                            {
                                Cell leftTopCustodian = _container[coordinateX - 1, coordinateY + 1];
                                if (leftTopCustodian.State == CellStateEnum.Movable)
                                {
                                    movableCell.SetGamePlayObject(leftTopCustodian.GamePlayObject);
                                    leftTopCustodian.RemoveGamePlayObject();
                                    movableCell.Centralize();
                                    continue;
                                }
                            }
                            if (coordinateX < _gridDimension.DimX - 1)
                            {
                                Cell rightTopCustodian = _container[coordinateX + 1, coordinateY + 1];
                                if (rightTopCustodian.State == CellStateEnum.Movable)
                                {
                                    movableCell.SetGamePlayObject(rightTopCustodian.GamePlayObject);
                                    rightTopCustodian.RemoveGamePlayObject();
                                    movableCell.Centralize();
                                    continue;
                                }
                            }
                        }

                        if (topCell.State == CellStateEnum.Obstacle)
                        {
                            if (coordinateX > 0)
                            {
                                Cell leftTopCustodian = _container[coordinateX - 1, coordinateY + 1];
                                if (leftTopCustodian.State == CellStateEnum.Movable && leftTopCustodian.IsPreviousMove)
                                {
                                    movableCell.SetGamePlayObject(leftTopCustodian.GamePlayObject);
                                    leftTopCustodian.RemoveGamePlayObject();
                                    movableCell.Centralize();
                                    continue;
                                }
                            }
                            if (coordinateX < _gridDimension.DimX - 1)
                            {
                                Cell rightTopCustodian = _container[coordinateX + 1, coordinateY + 1];
                                if (rightTopCustodian.State == CellStateEnum.Movable && rightTopCustodian.IsPreviousMove)
                                {
                                    movableCell.SetGamePlayObject(rightTopCustodian.GamePlayObject);
                                    rightTopCustodian.RemoveGamePlayObject();
                                    movableCell.Centralize();
                                }
                            }
                        }
                    }
                }
            }
            SetIsLockedFlagsInCenter();
            SetIsLockedFlagsAlongSides();
        }

        private void CaptureTopElementOnly()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY - 1; coordinateY++)
                {
                    Cell movableCell = _container[coordinateX, coordinateY];

                    if (movableCell.State == CellStateEnum.Empty)
                    {
                        Cell topCell = GetTopCell(coordinateX, coordinateY);

                        if (topCell.State == CellStateEnum.Movable)
                        {
                            movableCell.SetGamePlayObject(topCell.GamePlayObject);
                            topCell.RemoveGamePlayObject();
                            movableCell.Centralize();

                        }
                        // An emitter creates a new object for the empty cell through the data
                        // provider. The object starts at the emitter's own position and is handed
                        // to the emitter to watch its movement; the empty cell is not assigned
                        // here.
                        if (topCell.State == CellStateEnum.Emitter)
                        {
                            var emitter = topCell.GamePlayObject as Emitter;
                            var newObject = _dataProvider.GetGameObjectForAdding(movableCell.Position, emitter.SpawnSettings);
                            newObject.Coordinates = topCell.Position;
                            emitter.ObserveObjectMoving(newObject);
                            movableCell.Centralize();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets and return the next cell route to top with prescribed moving checking
        /// </summary>
        /// <param name="x">Start position</param>
        /// <param name="y">Start position</param>
        /// <returns>Top adjacent the searching cell</returns>
        private Cell GetTopCell(int x, int y)
        {
            int offset = y + 1;
            Cell nextTopCell = _container[x, offset];
            if (y + 1 == _gridDimension.DimY - 1)
            {
                return nextTopCell;
            }
            if (nextTopCell.State == CellStateEnum.ObstacleMoveThrough)
            {
                return GetTopCell(x, offset);
            }
            return nextTopCell;
        }

        /// <summary>
        /// Gets and return the next cell route to bottom with prescribed moving checking
        /// </summary>
        /// <param name="x">Start position</param>
        /// <param name="y">Start position</param>
        /// <returns>Bottom adjacent the searching cell</returns>
        private Cell GetBottomCell(int x, int y)
        {
            int offset = y - 1;
            Cell nextTopCell = _container[x, offset];
            if (offset == 0)
            {
                return nextTopCell;
            }
            if (nextTopCell.State == CellStateEnum.ObstacleMoveThrough)
            {
                return GetBottomCell(x, offset);
            }
            return nextTopCell;
        }

        /// <summary>
        /// Locks an empty inner-column cell below the top row when the cells above, above-left and
        /// above-right are each an obstacle or locked. Rows are scanned upwards, so a lock set on
        /// row y + 1 in this pass does not reach row y until the next call. Locks are only set
        /// here, never cleared.
        /// </summary>
        private void SetIsLockedFlagsInCenter()
        {
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY - 1; coordinateY++)
                {
                    Cell movableCell = _container[coordinateX, coordinateY];
                    if (movableCell.State == CellStateEnum.Empty)
                    {
                        Cell topCell = _container[coordinateX, coordinateY + 1];
                        if (topCell.State == CellStateEnum.Obstacle || topCell.IsLocked)
                        {
                            if (coordinateX > 0 && coordinateX < _gridDimension.DimX - 1)
                            {
                                Cell leftTopCustodian = _container[coordinateX - 1, coordinateY + 1];
                                Cell rightTopCustodian = _container[coordinateX + 1, coordinateY + 1];

                                if (leftTopCustodian.State == CellStateEnum.Obstacle || leftTopCustodian.IsLocked)
                                {
                                    if (rightTopCustodian.State == CellStateEnum.Obstacle || rightTopCustodian.IsLocked)
                                    {
                                        movableCell.IsLocked = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Side columns have one upper diagonal, so a side cell locks when the cell above and the
        /// inward diagonal above are each an obstacle or locked; indexes 1 and DimX - 2 require a
        /// grid at least two columns wide.
        /// </summary>
        private void SetIsLockedFlagsAlongSides()
        {
            for (int coordinateY = 0; coordinateY < _gridDimension.DimY - 1; coordinateY++)
            {
                //left side
                Cell movableCell = _container[0, coordinateY];

                Cell topAdjacentCell = _container[0, coordinateY + 1];
                Cell nextRightTopCell = _container[1, coordinateY + 1];

                if (movableCell.State == CellStateEnum.Empty)
                {
                    if (topAdjacentCell.State == CellStateEnum.Obstacle || topAdjacentCell.IsLocked)
                    {
                        if (nextRightTopCell.State == CellStateEnum.Obstacle || nextRightTopCell.IsLocked)
                        {
                            movableCell.IsLocked = true;
                        }
                    }
                }
                //Right Side

                Cell movableCellRightSide = _container[_gridDimension.DimX - 1, coordinateY];

                Cell rightTopAdjacentCell = _container[_gridDimension.DimX - 1, coordinateY + 1];
                Cell nextLeftTopCell = _container[_gridDimension.DimX - 2, coordinateY + 1];

                if (movableCellRightSide.State == CellStateEnum.Empty)
                {
                    if (rightTopAdjacentCell.State == CellStateEnum.Obstacle || rightTopAdjacentCell.IsLocked)
                    {
                        if (nextLeftTopCell.State == CellStateEnum.Obstacle || nextLeftTopCell.IsLocked)
                        {
                            movableCellRightSide.IsLocked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any object could still fall into an empty cell below the top row; it is
        /// always false while a worker is active. A busy cell counts at once. Otherwise the first
        /// non-empty cell above an empty one, or the top row, is checked, then the diagonal cells
        /// above when an obstacle blocks the way.
        /// </summary>
        private bool CanMoveObjects()
        {
            if (IsWorkersActive()) return false;
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY - 1; coordinateY++)
                {
                    Cell movableCell = _container[coordinateX, coordinateY];
                    if (movableCell.State == CellStateEnum.Busy) return true;

                    if (movableCell.State == CellStateEnum.Empty)
                    {
                        Cell firstTopCell = _container[coordinateX, coordinateY + 1];
                        // Climbs over empty cells and stops at the first non-empty one or at the
                        // top row, which CanMoveFromTopCell treats as a spawn point when empty.
                        while (firstTopCell.State == CellStateEnum.Empty && firstTopCell.Position.Y < _gridDimension.DimY - 1)
                        {
                            firstTopCell = _container[coordinateX, firstTopCell.Position.Y + 1];
                        }

                        if (CanMoveFromTopCell(firstTopCell))
                        {
                            DebugLogger.Log("CellSuperVisor CanMoveObjects() == true");
                            return true;
                        }

                        //Top rounding moving
                        if (firstTopCell.State == CellStateEnum.Obstacle)
                        {
                            // Diagonal neighbours outside the grid become null, which
                            // CanMoveFromTopCell rejects.
                            Cell leftTopCell = coordinateX - 1 < 0 ? null : _container[coordinateX - 1, movableCell.Position.Y + 1];
                            Cell rightTopCell = (coordinateX + 1) >= _gridDimension.DimX ? null : _container[coordinateX + 1, movableCell.Position.Y + 1];

                            if (CanMoveFromTopCell(leftTopCell))
                            {
                                DebugLogger.Log("CellSuperVisor CanMoveObjects() == true");
                                // Besides answering, this marks the cell directly above the empty
                                // cell as locked, which CaptureCellTopElement and the lock passes
                                // then take into account.
                                _container[coordinateX, coordinateY + 1].IsLocked = true;
                                return true;
                            }
                            if (CanMoveFromTopCell(rightTopCell))
                            {
                                DebugLogger.Log("CellSuperVisor CanMoveObjects() == true");
                                _container[coordinateX, coordinateY + 1].IsLocked = true;
                                return true;
                            }
                        }
                    }
                }
            }
            DebugLogger.Log("CellSuperVisor CanMoveObjects() == false");
            return false;
        }

        /// <summary>
        /// False for null, or when any move-through obstacle lies above the cell in its column.
        /// Otherwise a busy or movable cell can feed downwards, and an empty cell can only when it
        /// is on the top row, where new objects arrive. Example with DimY 9: an empty cell on row 5
        /// gives false, on row 8 true.
        /// </summary>
        private bool CanMoveFromTopCell(Cell topCell)
        {
            if (topCell == null)
                return false;

            var maxTopCell = topCell;
            while (maxTopCell.Position.Y < _gridDimension.DimY - 1)
            {
                maxTopCell = _container[topCell.Position.X, maxTopCell.Position.Y + 1];

                if (maxTopCell.State == CellStateEnum.ObstacleMoveThrough)
                {
                    return false;
                }
            }

            if (topCell.State == CellStateEnum.Busy)
            {
                return true;
            }
            if (topCell.State == CellStateEnum.Movable)
            {
                return true;
            }
            if (topCell.State == CellStateEnum.Empty)
            {
                //Top Side
                if (topCell.Position.Y == _gridDimension.DimY - 1)
                {
                    return true;
                }
            }

    

            return false;
        }

        /// <summary>
        /// Destroys the CellSuperVisor instance
        /// </summary>
        public void DestroyInstance()
        {
            DestroyObject(_instance);
            _container = null;
            _objectStorage = null;
            _helper = null;
            _instance = null;
            DestroyWorkers();
            _flagIsClosedUpdate = true;
        }

        /// <summary>
        /// Initialization of the CellSuperVisor container
        /// </summary>
        private void InitContainer()
        {
            _container = new Cell[_gridDimension.DimX, _gridDimension.DimY];
            for (int coordinateX = 0; coordinateX < _gridDimension.DimX; coordinateX++)
            {
                for (int coordinateY = 0; coordinateY < _gridDimension.DimY; coordinateY++)
                {
                    Point position = new Point(coordinateX, coordinateY);
                    _container[coordinateX, coordinateY] = new Cell(_objectStorage, position);
                }
            }
        }

        #region EventsCallBack
        /// <summary>
        /// Handles object storage changes; payloads that are not a BaseGameObject are ignored.
        /// </summary>
        public void OnChangedCallBack(object sender, EventArgsGeneric<object> eventArgsGeneric)
        {
            var gameObject = eventArgsGeneric.SomeObject as BaseGameObject;
                // Changed on Base Game Object
            if (gameObject != null)
            {
                StartEventCallBackForBaseGameObject(gameObject, eventArgsGeneric.Info);
                return;
            }
        }

        /// <summary>
        /// Handles object storage add and remove events for one game object. Removal only detaches
        /// the observer and forwards the event; clearing the cell is left to other code.
        /// </summary>
        private void StartEventCallBackForBaseGameObject(BaseGameObject gemGameObject, string eventInfo)
        {
            CellStateEnum gameObjectState = Helper.GetCellState(gemGameObject);

            // Only objects inside the grid are placed into cells, but every added object except
            // the score, objective and match bonus texts is observed and reported, including ones
            // queued above the grid.
            if (eventInfo == "Add Game Object Event" && gemGameObject.ObjectType != ObjectTypeEnum.ScoreText && Helper.CheckGameObjectInsideGrid(gemGameObject, _gridDimension.DimX, _gridDimension.DimY))
            {
                Point position = gemGameObject.Coordinates;
                Cell cell = _container[position.X, position.Y];
                cell.SetGamePlayObject(gemGameObject);
            }

            if (eventInfo == "Add Game Object Event" && gemGameObject.ObjectType != ObjectTypeEnum.ScoreText
                && gemGameObject.ObjectType != ObjectTypeEnum.ObjectiveBonus && gemGameObject.ObjectType != ObjectTypeEnum.MatchBonusText)
            {
                gemGameObject.Changed += GameObjectObserverWorker;
                OnChanged("Add Game Object Event", gemGameObject.Coordinates, gemGameObject);
            }

            if (eventInfo == "Remove Game Object Event" && gemGameObject.ObjectType != ObjectTypeEnum.ScoreText && gemGameObject != null)
            {
                gemGameObject.Changed -= GameObjectObserverWorker;
                OnChanged("Remove Game Object Event", gemGameObject.Coordinates, gemGameObject);
            }
        }
        
        /// <summary>
        /// Forwards the event through SetVisualCellState. The first "Start Move" of a burst then
        /// starts a coroutine that waits for movement to end and calls StopGameplayActMovements,
        /// and the flag keeps later move starts from starting more.
        /// </summary>
        private void GameObjectObserverWorker(object sender, EventArgsSimple e)
        {
            var senderObject = (BaseGameObject)sender;
            SetVisualCellState(sender, e);
            
            if (e.Info == "Start Move Game Object" && !_flagWaitingEndAct)
            {
                StartCoroutine(_helper.WaitWhileMovement(StopGameplayActMovements));
                _flagWaitingEndAct = true;
            }
        }
        
        /// <summary>
        /// Custom event for avoid problems with standart event
        /// </summary>
        /// <param name="eventInfo">Event description</param>
        /// <param name="position">Event position</param>
        /// <param name="gemObjectSender">Game object that raised the event</param>
        public void OnChanged(string eventInfo, Point position, BaseGameObject gemObjectSender)
        {
            var handler = Changed;
            if (handler != null)
            {
                var e = new BaseGameObjectEventArgs
                {
                    Info = eventInfo,
                    GemObjectSender = gemObjectSender
                };

                handler(this, e);
            }
        }

        /// <summary>
        /// A new EventArgs is made for each raise and sent only when there are subscribers.
        /// </summary>
        public void OnUpdateChanged()
        {
            var handler = UpdateChanged;
            if (handler != null)
            {
                var e = new EventArgs ();

                handler(this, e);
            }
        }

        /// <summary>
        /// Same pattern as OnUpdateChanged, for the pre-update phase.
        /// </summary>
        public void OnPreUpdateChanged()
        {
            var handler = PreUpdateChanged;
            if (handler != null)
            {
                var e = new EventArgs();

                handler(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Explicit interface member so code holding only ICellSuperVisor can run coroutines on
        /// this MonoBehaviour.
        /// </summary>
        Coroutine ICellSuperVisor.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
        #endregion
    }
} // end of namespace Assets.Scripts.CellSuperVisor
