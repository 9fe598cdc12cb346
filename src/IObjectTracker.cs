/*
 * Tracks a list of game objects and their positions under one track color, and raises the Changed
 * and FirstObjectSelected events. Initialize takes the play dimension, and Clear and
 * DestroyInstance reset the tracker or end it. DoWhenGameCycleStopped has an event-handler
 * signature.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;


public interface IObjectTracker<T> where T: BaseGameObject
{
    event EventHandler<BaseGameObjectEventArgs> Changed; 
    event EventHandler<BaseGameObjectEventArgs> FirstObjectSelected;

    void Clear();
    List<T> TrackListOfGameObjects { get; }

    ColorEnum TrackColor { get; }

    List<int>GetListOfUniqueColumns();

    List<Point> TrackListOfPositions { get; }
    void DoWhenGameCycleStopped(object sender, EventArgsSimple e);

    List<Point> GetListOfTopDistinctElements();
    int ObjectsInLineNumber { get; }
    void DestroyInstance();

    void Initialize(GridDimension playDimension);


}
