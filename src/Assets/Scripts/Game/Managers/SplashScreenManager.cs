/*
 * Plays the opening scroll that brings a level's rows into the grid, then hands control to normal
 * play. Fill saves the level data, sends a scrolling-started notice to the cell supervisor and
 * starts a coroutine that blocks input, gives each object in the level's rows a one-point track,
 * and starts every stored object moving. While the objects move, Update runs each object's
 * CustomUpdate and shows or hides it by its world height. Once Helper reports the movement
 * finished, UnblockMouse sets visibility by grid row, hands updates back to the supervisor,
 * releases input, restores normal speed and announces the game start. InitInstance must run before
 * Fill, because it supplies the storage, supervisor and grid size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Scenes.GameScene.Separated;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

using UpdateEventArgs = System.EventArgs;

namespace Assets.Scripts.Game.Managers
{
    class SplashScreenManager : MonoBehaviour, ISplashScreen<BaseGameObject>
    {
        #region fields

        private static SplashScreenManager _instance;
        private int _dimX;
        private int _dimY;
        private IObjectStorage<BaseGameObject> _objectsStorage;
        private ICellSuperVisor _cellSuperVisor;
        /// <summary>
        /// True means Update skips the per-object pass; it is false only between
        /// MoveObjectsCoroutine starting the movement and UnblockMouse.
        /// </summary>
        private bool _flagIsClosedUpdate = true;
        private LevelData _levelData;
        private CellBackgroundGridManager _cellBackgroundGridManager;

        #endregion

        public static SplashScreenManager InitInstance(IObjectStorage<BaseGameObject> objectsStorage,
                                                       ICellSuperVisor cellSuperVisor, GridDimension dimension)
        {
            // Only the first call uses its arguments; later calls return the existing instance
            // unchanged until DestroyInstance clears it.
            if (_instance == null)
            {
                _instance = new GameObject("SplashScreenManager").AddComponent<SplashScreenManager>();
                _instance._objectsStorage = objectsStorage;
                _instance._cellSuperVisor = cellSuperVisor;
                _instance._dimX = dimension.DimX;
                _instance._dimY = dimension.DimY;
                _instance._cellBackgroundGridManager = FindObjectOfType(typeof (CellBackgroundGridManager)) as CellBackgroundGridManager;
            }
            return _instance;
        }

        #region eventmethod

        private void Awake()
        {
            if (_instance == this)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = this;
            }
        }

        public static ISplashScreen<BaseGameObject> Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Update()
        {
            // Raised every frame, even when the per-object pass below is skipped.
            OnUpdateChanged();

            if (!_flagIsClosedUpdate && (_objectsStorage.ObjectsStorageList.Count > 0))
            {
                foreach (var gameObject in _objectsStorage.ObjectsStorageList)
                {
                    gameObject.CustomUpdate();

                    float posY = gameObject.gameObject.transform.position.y;

                    // With _dimY = 8, objects between y = -3 and y = 24 are shown, so one at y =
                    // 10 is shown and one at y = 25 is hidden.
                    float maxPosY = (_dimY * 3);
                    float minPosY = -3;
                    bool isActive = !((posY > maxPosY) || (posY < minPosY));



                    // The object and the background cell beneath it are switched together, and
                    // only when the state actually changes.
                    if (gameObject.Visible != isActive)
                    {
                        gameObject.Visible = isActive;
                        _cellBackgroundGridManager.SetEnableBackgroundUnderObject(gameObject, isActive);
                    }
                }
            }
        }
        #endregion

        public event EventHandler UpdateChanged;

        /// <summary>
        /// The level data must be set before the coroutine starts, because FillTrackListsForDigging
        /// reads RowsCount from it.
        /// </summary>
        public void Fill(LevelData levelData)
        {
            _levelData = levelData;
            CellSuperVisor.CellSuperVisor.Instance.OnChanged("Game screen scrolling started event", Point.Default, null);
            StartCoroutine(StartSplashScreen());
        }

        IEnumerator StartSplashScreen()
        {
            BlockMouse();

            // The two steps run one after the other: every track is assigned before any object
            // starts moving.
            yield return
                StartCoroutine(Helper.WaitTimeWithAction(FillTrackListsForDigging, 0.2f));

            yield return
               StartCoroutine(Helper.WaitTimeWithAction(MoveObjects, 0.2f));
        }

        private void FillTrackListsForDigging()
        {
            int rows = _levelData.RowsCount;

            for (int x = 0; x < _dimX; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    var points = new List<Point>();
                    var position = new Point(x, y);
                    // Expects a resting object at every position x < _dimX, y < RowsCount.
                    var gameObjectFirst = _objectsStorage.GetGameObjectNotAtMovingByPosition(position);
                    // Slow speed for the scroll; UnblockMouse restores the normal value.
                    gameObjectFirst.Speed = 0.05f;
                    // Shifts each row down by RowsCount - _dimY: with RowsCount = 20 and _dimY =
                    // 9, row 19 targets 8 (top grid row), row 11 targets 0, and rows below 11 end
                    // below the grid.
                    int newY = (-rows + y) + _dimY;

                    points.Add(new Point(x, newY));

                    gameObjectFirst.OwnTrackList = points;
                }
            }
        }

        private void BlockMouse()
        {
            // Both the instance freeze and the static block are set here and both are cleared in
            // UnblockMouse.
            InputHandler.Instance.IsFreezeInput = true;
            InputHandler.BlockInput = true;
        }

        private void UnblockMouse()
        {
            // Stops the per-frame visibility pass before visibility is reset by grid row instead
            // of by world height.
            _flagIsClosedUpdate = true;
            ViewGamePlayItems();
            _cellSuperVisor.Subscribe();
            InputHandler.Instance.IsFreezeInput = false;
            InputHandler.BlockInput = false;
            _cellSuperVisor.IsClosedUpdate = false;

            foreach (var gm in _objectsStorage.ObjectsStorageList)
            {
                gm.Speed = GameConstants.SpeedGemY; //return back speed after splash screen;
            }
            _cellSuperVisor.OnChanged("Game started event", Point.Default, null);
        }

        private void ViewGamePlayItems()
        {
            foreach (var itemGameObject in _objectsStorage.ObjectsStorageList)
            {
                // Visible exactly when 0 <= CoordinateY < _dimY, so rows pushed below the grid by
                // the scroll end hidden.
                bool isVisible = !((itemGameObject.CoordinateY >= _dimY) || (itemGameObject.CoordinateY <= -1));
                if (itemGameObject.Visible != isVisible)
                {
                    itemGameObject.Visible = isVisible;
                    _cellBackgroundGridManager.SetEnableBackgroundUnderObject(itemGameObject, isVisible);
                }
            }
        }

        private void MoveObjects()
        {
            StartCoroutine(MoveObjectsCoroutine());
        }

        IEnumerator MoveObjectsCoroutine()
        {
            // Every stored object is started, not only those given a track in
            // FillTrackListsForDigging.
            for (int i = 0; i < _objectsStorage.ObjectsStorageList.Count; i++)
            {
                _objectsStorage.ObjectsStorageList[i].MoveByOwnTrackList();
            }
            _flagIsClosedUpdate = false;
            // UnblockMouse runs through Helper once movement along the tracks ends.
            StartCoroutine(Helper.WaitWhileMovementOwnTrack(UnblockMouse, _objectsStorage));
            yield return null;
        }

        public void DestroyInstance()
        {
            // Clears the static reference so the next InitInstance builds a new manager with fresh
            // arguments.
            _objectsStorage = null;
            _instance = null;
        }

        public void OnUpdateChanged()
        {
            // Copied to a local so the null check and the call use the same delegate, even if a
            // handler is removed in between.
            EventHandler updateChanged = UpdateChanged;
            if (updateChanged != null)
            {
                var args = new UpdateEventArgs();
                updateChanged(this, args);
            }
        }
    }
}
