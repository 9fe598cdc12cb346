/*
 * Destroys clusters of tracked gems and power-ups after an unusually long track. Pre-update sets
 * isSuperChain when the tracker reports more than MaxCount (14) objects in line. When the
 * supervisor later raises the track stop event, that flag triggers a flood fill over the grid,
 * grouping tracked objects of the same color that touch in any of eight directions. Each group of
 * four or more cells is processed cell by cell: power-ups go to WorkerPowerUps, other objects are
 * damaged. Every processed object joins a GameObjectsPack, and the pack's completion clears the
 * worker's active and in-work flags.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.GameplayWorkers.PowerUps;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.Shared;
using UnityEngine;

internal class WorkerChain : BaseWorker
{
    #region Fields
    /// <summary>
    /// Collects every object processed in a run; its Completed event ends the worker's work.
    /// </summary>
    private readonly GameObjectsPack _cainObjectsPack;
    private List<Cell> _currentQuery;
    /// <summary>
    /// Cells already placed in a group during the current scan, so each cell belongs to at most one
    /// group.
    /// </summary>
    private List<Cell> _allGameItems;
    /// <summary>
    /// Groups of more than three connected cells found by the last scan.
    /// </summary>
    private List<List<Cell>> _allMath;
    private bool isSuperChain = false;
    /// <summary>
    /// Track length threshold: the super chain needs more than 14 objects in line, so 15 triggers
    /// it and 14 does not.
    /// </summary>
    private int MaxCount = 14;
    #endregion

    #region Constructors 
    public WorkerChain(ICellSuperVisor cellSuperVisor) : base(cellSuperVisor)
    {
        _cainObjectsPack = new GameObjectsPack("Game Object Damage processing completed");
        _cainObjectsPack.Completed += ChaimObjectsDamageCompleted;
        // Listens on the supervisor for the track stop event, which is where the work deferred
        // from pre-update runs.
        CellSuperVisor.Changed += ChainEventTrackWorkComplete;
        _allMath = new List<List<Cell>>();
    }
    #endregion

    #region Event Handlers
    private void ChaimObjectsDamageCompleted(object sender, EventArgs e)
    {
        IsInWork = false;
        IsActive = false;
    }

    private void ChainEventTrackWorkComplete(object sender, BaseGameObjectEventArgs e)
    {
        if (e.Info == "Track Stop Work Event")
        {
            // Acts only when the last pre-update saw a long enough track; otherwise the stop event
            // is ignored.
            if (isSuperChain)
            {
                DebugLogger.Log("WorkerChain: start objects destroy");
                IsActive = true;
                IsInWork = true;
                DestoyAllMath();
            }
        }
    }
    #endregion

    #region Callbacks
    protected override void UpdateChangedCallBack(object sender, EventArgs e)
    {
        DebugLogger.Log(string.Empty);
    }


    protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
    {
        // Only sets or clears the flag; the work itself is deferred to the "Track Stop Work Event"
        // handler.
        if (ObjectTracker.Instance.ObjectsInLineNumber > MaxCount)
            isSuperChain = true;
        else
        {
            isSuperChain = false;
            IsActive = false;
        }
    }

    protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
    {
        DebugLogger.Log(string.Empty);
    }

    #endregion

    private void DestoyAllMath()
    {
        // Cleared before the work starts, so a later stop event does not repeat it unless
        // pre-update sets the flag again.
        isSuperChain = false;
        FindAllMath();
        WorkerPowerUps workerPowerUp = CellSuperVisor.GetWorkerByType<WorkerPowerUps>() as WorkerPowerUps;

        foreach (List<Cell> listsMaths in _allMath)
        {
            foreach (Cell cell in listsMaths)
            {
                if(cell.ObjectGroupType == ObjectGroupEnum.PowerUps)
                {
                    // Power-ups are handed to WorkerPowerUps to be processed instead of being
                    // damaged like other objects.
                    workerPowerUp.Process(cell.GamePlayObject, 0);
                }
                else
                {
                    cell.DamageGamePlayObject();
                }
                // The object is read from the cell after processing and added to the pack, whose
                // completion resets the flags.
                _cainObjectsPack.AddObject(cell.GamePlayObject);
            }
        }

        // With no groups nothing was added to the pack, so the flags are reset here instead of by
        // its Completed handler.
        if(_allMath.Count == 0)
        {
            IsInWork = false;
            IsActive = false;
        }
    }

    private void FindAllMath()
    {
        var container = CellSuperVisor.Container;
        _currentQuery = new List<Cell>();
        _allGameItems = new List<Cell>();
        // Each scan starts fresh: _allMath keeps its list instance, while the visited set and the
        // current group are recreated.
        _allMath.Clear();
        for(int i = 0; i < _GridDimension.DimX; i++)
        { 
            for(int j = 0; j < _GridDimension.DimY; j ++)
            {
                    // Cells that are already grouped, empty or colorless cannot start a new group.
                    if (_allGameItems.Contains(container[i, j]) ||
                        container[i, j].GamePlayObject == null ||
                        container[i, j].GamePlayObject.Color == ColorEnum.Undefined)
                {
                    continue;
                }
               
                CheckForAddToHint(i, j, container[i, j].GamePlayObject.Color);
                // Keeps groups of four or more: a diagonal line of four tracked red gems from
                // (0,0) to (3,3) forms one group of 4 and is kept, while three such gems are
                // discarded.
                if (_currentQuery.Count > 3)
                {
                    
                    _allMath.Add(_currentQuery);
                }
                // A new list is made rather than cleared, because a stored group shares the old
                // instance.
                _currentQuery = new List<Cell>();
                
            }
            
        }                   
       
    }

    /// <summary>
    /// Depth-first flood fill from (i, j): adds the cell when it holds a tracked gem or power-up of
    /// the given color, then recurses into all eight neighbours that lie inside the grid.
    /// </summary>
    private void CheckForAddToHint(int i, int j, ColorEnum color)
    {
        Cell cell = CellSuperVisor.Container[i,j];
        if(cell == null)
        {
            return;
        }

        BaseGameObject tempGameObject = cell.GamePlayObject;
        if (tempGameObject == null)
        {
            return;
        }

        if (tempGameObject.ObjectGroup != ObjectGroupEnum.Gem && tempGameObject.ObjectGroup != ObjectGroupEnum.PowerUps)
            return;

        if (!tempGameObject.IsTracked || tempGameObject.Color != color)
            return;

        // The visited check stops the recursion from revisiting cells, so each cell is expanded at
        // most once per scan.
        if (!_allGameItems.Contains(cell))
            _allGameItems.Add(cell);
        else
            return;

        if (!_currentQuery.Contains(cell))
            _currentQuery.Add(cell);


        if (cell.Position.X + 1 < _GridDimension.DimX)
            CheckForAddToHint(cell.Position.X + 1, cell.Position.Y, color);


        if (cell.Position.X - 1 >= 0)
            CheckForAddToHint(cell.Position.X - 1, cell.Position.Y, color);


        if (cell.Position.Y + 1 < _GridDimension.DimY)
            CheckForAddToHint(cell.Position.X, cell.Position.Y + 1, color);


        if (cell.Position.Y - 1 >= 0)
            CheckForAddToHint(cell.Position.X, cell.Position.Y - 1, color);



        // Diagonal neighbours also connect, so a group can follow a slanted track.
        if (cell.Position.X + 1 < _GridDimension.DimX)
            if (cell.Position.Y + 1 < _GridDimension.DimY)
                CheckForAddToHint(cell.Position.X + 1, cell.Position.Y + 1, color);


        if (cell.Position.X + 1 < _GridDimension.DimX)
            if (cell.Position.Y - 1 >= 0)
                CheckForAddToHint(cell.Position.X + 1, cell.Position.Y - 1, color);


        if (cell.Position.X - 1 >= 0)
            if (cell.Position.Y + 1 < _GridDimension.DimY)
                CheckForAddToHint(cell.Position.X - 1, cell.Position.Y + 1, color);


        if (cell.Position.X - 1 >= 0)
            if (cell.Position.Y - 1 >= 0)
                CheckForAddToHint(cell.Position.X - 1, cell.Position.Y - 1, color);
    }
}
