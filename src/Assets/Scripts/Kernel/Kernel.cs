using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game;
using Assets.Scripts.Game.DataProvider;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Kernel
{
    /// <summary>
    /// Core of a level: lays out the level's pieces, hands each track the player lets go to the
    /// cell supervisor, shows the score of each piece the supervisor reports scored, and tells
    /// when the board's work for a track has stopped. Changed carries the supervisor's "Track Stop
    /// Work Event" and "Stop Game Play Act"; on the first the object tracker forgets the track.
    /// </summary>
    internal class Kernel : IGameKernel
    {
        #region Fields

        /// <summary>
        /// Grid rows that a score text rises above the piece that scored.
        /// </summary>
        private const float ScoreTextRise = 0.666f;

        private static Kernel _instance;

        private readonly IObjectStorage<BaseGameObject> _objectStorage;
        private readonly IObjectTracker<BaseGameObject> _objectTracker;
        private readonly Scorer<BaseGameObject> _scorer;
        private readonly ISplashScreen<BaseGameObject> _splashScreen;
        private readonly ICellSuperVisor _cellSuperVisor;

        #endregion

        public event EventHandler<EventArgsSimple> Changed;

        private Kernel(IObjectStorage<BaseGameObject> objectStorage, IObjectTracker<BaseGameObject> objectTracker, Scorer<BaseGameObject> scorer,
                       ISplashScreen<BaseGameObject> splashScreen, ICellSuperVisor cellSuperVisor, LevelData levelData)
        {
            _objectStorage = objectStorage;
            _objectTracker = objectTracker;
            _scorer = scorer;
            _splashScreen = splashScreen;
            _cellSuperVisor = cellSuperVisor;
            CurrentLevelData = levelData;

            _cellSuperVisor.Changed += CellSuperVisorOnChanged;
            Changed += _objectTracker.DoWhenGameCycleStopped;
        }

        /// <summary>
        /// Only the first call applies its arguments; later calls return the existing kernel
        /// until DestroyInstance. The board's parts come typed by the grid's piece type, which is
        /// BaseGameObject; the level data gives the grid's size.
        /// </summary>
        public static IGameKernel InitInstance<T>(IObjectStorage<T> objectStorage, IObjectTracker<T> objectTracker, Scorer<BaseGameObject> scorer,
                                                  ISplashScreen<T> splashScreen, ICellSuperVisor cellSuperVisor, GridDimension dimension, LevelData levelData)
            where T : BaseGameObject
        {
            if (_instance == null)
            {
                _instance = new Kernel((IObjectStorage<BaseGameObject>)objectStorage, (IObjectTracker<BaseGameObject>)objectTracker, scorer,
                                       (ISplashScreen<BaseGameObject>)splashScreen, cellSuperVisor, levelData);
            }
            return _instance;
        }

        #region Properties

        public LevelData CurrentLevelData { get; set; }

        public IObjectTracker<BaseGameObject> ObjectTrackerInstance
        {
            get { return _objectTracker; }
        }

        public IObjectStorage<BaseGameObject> ObjectStorageInstance
        {
            get { return _objectStorage; }
        }

        public ICellSuperVisor CellSuperVisorInstance
        {
            get { return _cellSuperVisor; }
        }

        public IDataProvider DataProvider
        {
            get { return _cellSuperVisor.DataProvider; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The supervisor works on its own copy of the track the player let go.
        /// </summary>
        public void ManageMouseUpEvent()
        {
            _cellSuperVisor.TrackedObjects = new List<BaseGameObject>(_objectTracker.TrackListOfGameObjects);
            _cellSuperVisor.TrackedPoints = _objectTracker.TrackListOfPositions;
            _cellSuperVisor.TrackColor = _objectTracker.TrackColor;
            _cellSuperVisor.PreUpdateManage();
        }

        /// <summary>
        /// Puts every cell of the level in storage, column X and row Y (0 at the bottom) at
        /// GridElements[X * RowsCount + Y]; a cell the level leaves open gets a random gem by the
        /// level's colour chances. Rows above the play area wait there to come in. The pieces are
        /// not yet in the supervisor's cells: the splash screen scrolls them in and then hands
        /// them over.
        /// </summary>
        public void FillGridByObjects(LevelData levelData)
        {
            CurrentLevelData = levelData;
            _cellSuperVisor.DataProvider.CurrentLevelData = levelData;

            for (int x = 0; x < levelData.ColsCount; x++)
            {
                for (int y = 0; y < levelData.RowsCount; y++)
                {
                    var element = levelData.GridElements[x * levelData.RowsCount + y];
                    var position = new Point(x, y);
                    BaseGameObject baseGameObject;

                    if (element == null || element.Type == ObjectTypeEnum.Undefined)
                    {
                        var gemType = DataProvider.GetRandomOjectTypeInArray_DP();
                        _objectStorage.AddGameObject(new ResourceIdentifier(gemType), null, position, out baseGameObject, false);
                        continue;
                    }

                    // A piece the level leaves uncoloured gets a colour by the level's colour
                    // chances, as the pieces that drop in do; pieces without colours ignore it. A
                    // dragon's prefab is kept by its kind, any other piece's by the level's world.
                    var color = element.Color == ColorEnum.Undefined ? _cellSuperVisor.DataProvider.GetRandomColorInArray_DP() : element.Color;
                    var dragonInfo = element.Info as DragonInfo;
                    var resource = new ResourceIdentifier(element.Type, color, dragonInfo != null ? dragonInfo.DragonType : levelData.LocationType);
                    _objectStorage.AddGameObject(resource, element.Info, position, out baseGameObject, false);
                }
            }

            _splashScreen.Fill(levelData);
        }

        /// <summary>
        /// Takes every piece off the board and out of storage.
        /// </summary>
        public void ClearGrid()
        {
            _cellSuperVisor.Unsubscribe();
            foreach (var baseGameObject in new List<BaseGameObject>(_objectStorage.ObjectsStorageList))
            {
                _objectStorage.RemoveGameObject(baseGameObject);
                baseGameObject.DestroyObject();
            }
        }

        /// <summary>
        /// The level's scorer goes with the kernel, so the next level counts from zero.
        /// </summary>
        public void DestroyInstance()
        {
            _cellSuperVisor.Changed -= CellSuperVisorOnChanged;
            Changed -= _objectTracker.DoWhenGameCycleStopped;
            _scorer.DestroyInstance();
            _instance = null;
        }

        private void CellSuperVisorOnChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Game Object scoress added event")
            {
                ShowScoreText(e.GemObjectSender);
            }
            if (e.Info == "Track Stop Work Event" || e.Info == "Stop Game Play Act")
            {
                OnChanged(e.Info);
            }
        }

        /// <summary>
        /// The score of a piece rises in its colour from where the piece is.
        /// </summary>
        private void ShowScoreText(BaseGameObject scoredObject)
        {
            BaseGameObject scoreText;
            _objectStorage.AddGameObject(ObjectTypeEnum.ScoreText, scoredObject.Coordinates, out scoreText, true);
            scoreText.CoordinatesFloat = scoredObject.CoordinatesFloat;
            scoreText.MoveToPosition(new FloatPoint(scoredObject.CoordinateXFloat, scoredObject.CoordinateYFloat + ScoreTextRise), MovementCharacterEnum.Classic);
            scoreText.Color = scoredObject.Color;
            scoreText.Text = "+" + scoredObject.Score.ToString(CultureInfo.InvariantCulture);
        }

        private void OnChanged(string eventInfo)
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(this, new EventArgsSimple { Info = eventInfo });
            }
        }

        #endregion
    }
}
