using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Scenes.GameScene.Separated
{
    internal class CellBackgroundGridManager : MonoBehaviour
    {
        private bool _needScroll;
        
        /// <summary>
        /// top cell property is used to subscribe to its position changed event
        /// </summary>
        private BaseGameObject _topCell;
        
        /// <summary>
        /// Field is used to store the old y position of 'topCell'.
        /// We store it and compare its value to its moving changes
        /// </summary>
        private float _topCellOldPositionY;
        
        private IObjectStorage<BaseGameObject> _objectsStorage;
                
        private Dictionary<BaseGameObject, CellBackground> _cells = new Dictionary<BaseGameObject, CellBackground>();
        
        // Use this for initialization
        private void Start()
        {
            SubscribeToCellSupervisorChanged();
            InitGrid();
        }
        
        private void InitGrid()
        {
            // Tiles copy each cell's localPosition into this transform's space, so the grid starts
            // at the origin.
            transform.position = Vector3.zero;
            
            var go = Resources.Load("Prefabs/GameObjects/CellBackground") as GameObject;
            
            _objectsStorage = CellSuperVisor.CellSuperVisor.Instance.ObjectStorage;
            var objects = _objectsStorage.ObjectsStorageList;
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
            
                // Blocking obstacles get no tile, except the types listed here, which still show a
                // tile under them.
                if (obj.IsObstacle && obj.ObjectGroup != ObjectGroupEnum.ObstacleMoveThrough && 
                    obj.ObjectType != ObjectTypeEnum.ObstacleDigging && obj.ObjectType != ObjectTypeEnum.Dragonling &&
                    obj.ObjectType != ObjectTypeEnum.MotherDragonling && obj.ObjectType != ObjectTypeEnum.Prisoner && 
                    obj.ObjectType != ObjectTypeEnum.Slime && obj.ObjectType != ObjectTypeEnum.LeapingDragon &&
                    obj.ObjectType != ObjectTypeEnum.Fire && obj.ObjectType != ObjectTypeEnum.Volcano && 
                    obj.ObjectType != ObjectTypeEnum.MovingObstacle)
                    continue;
                
                var cellGo = Instantiate(go);
                var cb = cellGo.GetComponent<CellBackground>();
                _cells.Add(obj, cb);

                cb.transform.parent = transform;
                cb.transform.localPosition = obj.transform.localPosition;
                cb.transform.localScale = Vector3.one;
                cb.gameObject.SetActive(obj.Visible);
              
                // Select dark or light tile type for checkerboard
                int width = objects.Count/CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX;
                int level = i / width;
                // check for even or odd row width
                bool isEvenLevel = (width % 2 == 0);
                // With an even width the index parity repeats at each row start (width 8: i 0 and
                // 8 are both even), so alternate rows flip the colour to keep the checkerboard.
                // With an odd width, i % 2 already alternates down each column.
                if (isEvenLevel)
                {
                    bool isCurrentLevelEven = (level % 2 == 1);
                    if (isCurrentLevelEven)
                    {
                        bool isEvenCell = (i % 2 == 1);
                        cb.SetBackgroundType(isEvenCell); // light gray area, dark gray area
                    }
                    else
                    {
                        bool isEvenCell = (i % 2 == 1);
                        cb.SetBackgroundType(!isEvenCell); // light gray area, dark gray area
                    }
                }
                else
                {
                    bool isEvenCell = (i % 2 == 1);
                    cb.SetBackgroundType(isEvenCell); // light gray area, dark gray area
                }
            }
            
            // The first object is the scroll reference, so the storage must not be empty here.
            _topCell = objects[0];
            _topCellOldPositionY = _topCell.transform.localPosition.y;
        }

        public void SetEnableBackgroundUnderObject(BaseGameObject obj, bool enable)
        {
            // Objects without a tile (skipped obstacles or ones added after InitGrid) trigger a
            // full visibility pass, except EmptyBlock.
            if (_cells.ContainsKey(obj))
            {
                _cells[obj].gameObject.SetActive(enable);
            }
            else if(obj.ObjectType != ObjectTypeEnum.EmptyBlock)
            {
                HardUpdateVisibility();
            }
        }
        
        /// <summary>
        /// Subscribe private handler method OnCellSupervisorChanged to CellSuperVisor Changed event
        /// </summary>
        private void SubscribeToCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed += OnCellSupervisorChanged;
        }
        
        /// <summary>
        /// Unsubscribe private handler method OnCellSupervisorChanged from CellSuperVisor Changed event
        /// </summary>
        private void UnSubscribeFromCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed -= OnCellSupervisorChanged;
        }
        
        /// <summary>
        /// Method is triggered through CellSuperVisor events: 'Changed'
        /// </summary>
        /// <param name="sender">event sender CellSuperVisor</param>
        /// <param name="e">CellSuperVisor event arguments use field .Info to identify event</param>
        private void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            // Tile scrolling will work only while screen is scrolling
            if(e.Info == "Game screen scrolling started event")
                _needScroll = true;
            // The flag is driven by exact Info strings; scrolling runs only between a
            // scrolling-started event and a scroll-completed or game-started event.
            if(e.Info == "Game started event" || e.Info == "Game screen scroll completed event")
                _needScroll = false;
        }
        
        private void UpdatePosition()
        {
            // Check 'topCell' position changing
            var topPos = _topCell.transform.localPosition.y;
            // The whole grid moves by the top cell's change, e.g. top cell y 3.0 to 2.5 moves the
            // grid by -0.5, so tiles follow the board.
            if (_topCellOldPositionY != topPos)
            {
                // Update background position
                var moveLength = (topPos - _topCellOldPositionY);
                var newPosition = transform.localPosition;
                newPosition.y += moveLength;
                transform.localPosition = newPosition;
                
                _topCellOldPositionY = topPos;
            }
        }

        /// <summary>
        /// Finds and update visibility for all grid game objects.
        /// It's long enough operation - be aware not to use it extremely.
        /// </summary>
        public void HardUpdateVisibility()
        {
            foreach (var kv in _cells)
            {
                // A tile stays active only when its world y is strictly between -3 and DimY * 3,
                // e.g. DimY 9 gives the open range (-3, 27).
                float y = kv.Value.gameObject.transform.position.y;
                float yMin = -3.0f;
                float yMax = CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimY * 3.0f;
                bool isVisible = ((y > yMin) && (y < yMax));
                kv.Value.gameObject.SetActive(isVisible);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // update the background according to changed topCell, ignore all other effects
            if(_needScroll)
                UpdatePosition();
        }
    }
}
