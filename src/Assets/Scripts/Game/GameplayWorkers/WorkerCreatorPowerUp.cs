/*
 * Watches the object tracker as the player builds a track and, whenever the track grows or
 * shrinks, picks which power-up (bomb, arrow or prism) its length earns. It marks the chosen
 * object with a PowerUpHint and queues a PowerUpCreationData entry. Which power-ups can appear is
 * fixed at construction by comparing the level number with each type's unlock level, and those
 * types are mapped to track lengths 7, 8 and 9. During pre-update, outside combo mode, a pending
 * queue marks the worker active and in work. Start then replaces each queued cell's object with
 * its power-up, plays a sound, logs the creation and clears the queue and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.GameplayWorkers.PowerUps;
using Assets.Scripts.Interfaces;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials;

namespace Assets.Scripts.Game.GameplayWorkers
{
    /// <summary>
    /// Holds one queued power-up: the grid cell it replaces, the power-up type and the color it is
    /// created with.
    /// </summary>
    internal class PowerUpCreationData
    {
        #region Properties
        public PowerUpCreationData(Point position, ObjectTypeEnum type, ColorEnum color)
        {
            Position = position;
            Type = type;
            Color = color;
        }

        public Point Position { get; set; }
        public ObjectTypeEnum Type { get; set; }
        public ColorEnum Color { get; set; }
        #endregion
    }

    /// <summary>
    /// Keeps the pending creation queue in step with the current track: each handled tracker change
    /// rebuilds the queue and the hints together.
    /// </summary>
    internal class WorkerCreatorPowerUp : BaseWorker
    {
        #region Fields
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;
        private readonly List<PowerUpCreationData> _powerUpsCreationData;
        /// <summary>
        /// Maps a minimum track length to the power-up types it earns; filled once in the
        /// constructor with only the types unlocked for this level.
        /// </summary>
        private readonly Dictionary<int, ObjectTypeEnum[]> _powerUpsCreationDictionary;
        private readonly IObjectTracker<BaseGameObject> _objectTracker;
        /// <summary>
        /// Per-type unlock flags; all three keys must be set before LoadPowerUpsCreationDictionary
        /// runs, since it reads each of them.
        /// </summary>
        private readonly Dictionary<ObjectTypeEnum, bool> _powerUpsCreationEnabled;
        #endregion

        #region Constructors 
        public WorkerCreatorPowerUp(ICellSuperVisor cellSuperVisor, LevelData levelData) : base(cellSuperVisor)
        {
            _objectsStorage = CellSuperVisor.ObjectStorage;
            _powerUpsCreationData = new List<PowerUpCreationData>();
            _objectTracker = ObjectTracker.Instance;
            // From here on every tracker change reaches ObjectTracker_Changed, which rebuilds the
            // hints and the creation queue.
            _objectTracker.Changed += ObjectTracker_Changed;
            _powerUpsCreationEnabled = new Dictionary<ObjectTypeEnum, bool>();
            // A type is enabled once the level number reaches its unlock level; with a
            // CreateBombLevel of 5, for example, levels 5 and up can produce bombs.
            _powerUpsCreationEnabled[ObjectTypeEnum.PowerUpBomb] = levelData.LevelNumber >= GlobalInfo.Instance.PowerUps.CreateBombLevel;
            _powerUpsCreationEnabled[ObjectTypeEnum.PowerUpArrow] = levelData.LevelNumber >= GlobalInfo.Instance.PowerUps.CreateArrowLevel;
            _powerUpsCreationEnabled[ObjectTypeEnum.PowerUpPrism] = levelData.LevelNumber >= GlobalInfo.Instance.PowerUps.CreatePrismLevel;
            // Must come after the three flags above, because the loader indexes
            // _powerUpsCreationEnabled by each type and would throw on a missing key.
            _powerUpsCreationDictionary = LoadPowerUpsCreationDictionary();
        }
        #endregion

        #region Callbacks
        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            // In combo mode the pre-update is skipped, so a pending queue does not mark the worker
            // active.
            if (!CheckValidationForPreUpdate())
                return;

            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            ChangeByPowerUp(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackColor);
        }

        #endregion

        #region Methods


        #endregion

        #region Virtuals
        protected override bool CheckValidationForPreUpdate()
        {
            return CellSuperVisor.IsComboMode ? false : true;
        }

        protected override void UpdateChangedCallBack(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Keys are added in ascending order 7, 8, 9 and only for enabled types, so with only bomb
        /// and prism unlocked the map is {7: bomb, 9: prism}.
        /// </summary>
        private Dictionary<int, ObjectTypeEnum[]> LoadPowerUpsCreationDictionary()
        {
            Dictionary<int, ObjectTypeEnum[]> powerUpsCreationData = new Dictionary<int, ObjectTypeEnum[]>();
            if (_powerUpsCreationEnabled[ObjectTypeEnum.PowerUpBomb])
                powerUpsCreationData[7] = new[] { ObjectTypeEnum.PowerUpBomb };
            if (_powerUpsCreationEnabled[ObjectTypeEnum.PowerUpArrow])
                powerUpsCreationData[8] = new[] { ObjectTypeEnum.PowerUpArrow };
            if (_powerUpsCreationEnabled[ObjectTypeEnum.PowerUpPrism])
                powerUpsCreationData[9] = new[] { ObjectTypeEnum.PowerUpPrism };
            return powerUpsCreationData;
        }

        private void ChangeByPowerUp(List<Point> trackedPoints, ColorEnum trackColor)
        {
            // Only sets the flags; the queue itself was built by HintPowerUps as the track
            // changed, and Start consumes it.
            if (_powerUpsCreationData.Count > 0)
            {
                        IsActive = true;
                        IsInWork = true;
            }
        }

        private void HintPowerUps(List<BaseGameObject> selectedObjects, ColorEnum trackColor)
        {
            // With no unlocked power-ups there is nothing to hint or queue.
            if (_powerUpsCreationDictionary.Count == 0)
                return;

            // The queue and old hints are dropped first, so a track that shrank below a threshold
            // leaves no stale hint or pending power-up.
            _powerUpsCreationData.Clear();
            ClearHints();

            // Only gems and power-ups can receive the hint; other tracked objects still count
            // toward the length checks below, which use selectedObjects.Count.
            var selectedGems = Helper.FindAll(selectedObjects, (e) =>
            {
                return
                e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps;
            });
            // keyList is read in the dictionary's enumeration order, and the bracket search below
            // treats it as ascending.
            var keyList = _powerUpsCreationDictionary.Keys.ToList();

            // If not enough gems for power up
            if (selectedObjects.Count < keyList[0])
                return;

            // Finds the bracket from keyList[i] up to keyList[i+1] that holds the track length;
            // with keys 7, 8, 9 a length of 8 fails at i = 0 (8 < 8 is false) and matches at i =
            // 1, queuing an arrow.
            for (int i = 0; i < keyList.Count - 1; i++)
            {
                if (selectedObjects.Count >= keyList[i] && selectedObjects.Count < keyList[i + 1])
                {
                    AddTransformData(selectedGems, _powerUpsCreationDictionary[keyList[i]], trackColor);
                    break;
                }
            }

            // Lengths at or above the largest key fall outside the loop's brackets and take the
            // last entry: with keys 7, 8, 9 a length of 12 queues a prism, and with the single key
            // 7 the loop does not run, so any length of 7 or more queues a bomb.
            if (selectedObjects.Count >= keyList[keyList.Count - 1])
            {
                AddTransformData(selectedGems, _powerUpsCreationDictionary[keyList[keyList.Count - 1]], trackColor);
            }
        }

        /// <summary>
        /// Resets hints only on objects still in the tracker's list, which is why the removal
        /// handler clears the removed object separately.
        /// </summary>
        private void ClearHints()
        {
            foreach (var selectedObject in _objectTracker.TrackListOfGameObjects)
                selectedObject.PowerUpHint = ObjectTypeEnum.Undefined;
        }

        private void AddTransformData(List<BaseGameObject> objectsForTransform, ObjectTypeEnum[] typesForTransformTo, ColorEnum trackColor)
        {
            for (int i = 0; i < typesForTransformTo.Length; i++)
            {
                // With one type the index is Count / 1 * 1 - 1, the last element of the filtered
                // list; with 8 gems the hint goes on index 7.
                BaseGameObject exampleObject = objectsForTransform[objectsForTransform.Count / typesForTransformTo.Length * (i + 1) - 1];
                // Prisms are created colorless; bombs and arrows take the track's color.
                var color = typesForTransformTo[i] == ObjectTypeEnum.PowerUpPrism ? ColorEnum.Undefined : trackColor;
                _powerUpsCreationData.Add(new PowerUpCreationData(exampleObject.Coordinates, typesForTransformTo[i], color));
                exampleObject.PowerUpHint = typesForTransformTo[i];
            }

            // While a tutorial is shown the hints are removed again, but the queued creation data
            // stays, so Start still creates the power-ups.
            if (TutorialManager.Instance.IsShow)
                ClearHints();
        }

        /// <summary>
        /// Consumes the queue built by HintPowerUps; each entry's cell first loses its current
        /// object so that the power-up can be added at the same position.
        /// </summary>
        public void Start()
        {
            if (_powerUpsCreationData.Count > 0)
            {
                foreach (var powerUpData in _powerUpsCreationData)
                {
                    Cell cell = CellSuperVisor.Container[powerUpData.Position.X, powerUpData.Position.Y];
                    cell.DestroyGamePlayObject();

                    BaseGameObject createdObject;
                    _objectsStorage.AddGameObject(new ResourceIdentifier(powerUpData.Type, powerUpData.Color), powerUpData.Position, out createdObject, true);

                    AudioManager.Instance.PlaySoundCreate(powerUpData.Type);

                    PlatformServices.PlatformServices.Instance.LogBoostCreation(powerUpData.Type);
                }
            }

            // Clearing the queue and both flags ends this run, so a later pre-update does not
            // reactivate the worker for the same data.
            _powerUpsCreationData.Clear();
            IsActive = false;
            IsInWork = false;
        }

        private void ObjectTracker_Changed(object sender, BaseGameObjectEventArgs e)
        {
            // Matching is on the exact event text, and unrecognised texts change nothing. On the
            // track start work event only the hints are cleared, and the queue is kept for Start.
            if (e.Info == "Object Added To Track")
                HintPowerUps(_objectTracker.TrackListOfGameObjects, _objectTracker.TrackColor);
            else if (e.Info == "Object Removed from Track")
            {
                // Cleared here because ClearHints, called inside HintPowerUps, only walks the
                // tracker's current list.
                e.GemObjectSender.PowerUpHint = ObjectTypeEnum.Undefined;
                HintPowerUps(_objectTracker.TrackListOfGameObjects, _objectTracker.TrackColor);
            }
            else if (e.Info == "Track Start Work Event")
                ClearHints();
        }
    }
}
