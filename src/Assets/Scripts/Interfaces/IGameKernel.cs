/*
 * Declares the game kernel, which fills the grid from LevelData and clears it, handles mouse
 * release, exposes the object tracker, object storage, cell supervisor and data provider, raises
 * Changed, and is torn down through DestroyInstance.
 */
using System;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Interfaces
{
    internal interface IGameKernel
    {
        event EventHandler<EventArgsSimple> Changed;

        LevelData CurrentLevelData { get; set; }

        void ManageMouseUpEvent();

        void FillGridByObjects(LevelData levelData);
        void ClearGrid();

        IObjectTracker<BaseGameObject> ObjectTrackerInstance { get; }
        IObjectStorage<BaseGameObject> ObjectStorageInstance { get; }
        ICellSuperVisor CellSuperVisorInstance { get; }

        Game.DataProvider.IDataProvider DataProvider { get; }

        void DestroyInstance();
    }
}
