/*
 * Contract for a grid helper over game objects of type T. It declares coroutine-style waits that
 * each take an Action, queries that turn points, colors, types or groups into lists of objects or
 * cells, and builders that produce lists of points to track for row clears and power-ups. The Wait
 * methods return IEnumerator, so callers can run them as Unity coroutines, for example through
 * StartCoroutine on ICellSuperVisor. Point queries work against the grid Dimension and the inside
 * and border checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;


namespace Assets.Scripts.CellSuperVisor.Helpers
{
    internal interface IGamePlayHelper<T> where T : BaseGameObject
    {
        IEnumerator WaitWhileScalingDown(Action action);
        IEnumerator WaitWhileScalingGrow(Action action);
        IEnumerator WaitWhileDestroy(Action action, List<Point> trackedPoints);
        IEnumerator WaitWhileMovement(Action action);
        IEnumerator WaitWhileDestroyAndMovement(Action action, List<Point> pointsWhereDestroy, List<Point> pointsWhereMovement);
        IEnumerator WaitWhileMovementByObjectsStorage(Action action);
        /// <summary>
        /// This query returns cells and the next returns points; both look at neighbours of the
        /// tracked points filtered by one object type.
        /// </summary>
        List<Cell> GetCellsNeighboursByTrackedObjects(IEnumerable<Point> trackedPoints, ObjectTypeEnum typeOfInterest);
        List<Point> GetNeighboursByTrackedObjects(List<Point> trackedPoints, ObjectTypeEnum typeOfInterest);

        // Check values
        bool CheckPointInsideGrid(Point point);
        bool CheckPointOnGridBorder(Point point);

        // Make points for tracking
        void AddRowPointsToTrack(List<Point> trackedPoints, ColorEnum specificColor, List<Point> specialPoints, Func<T, ColorEnum, bool> validationFunction);
        List<Point> GetNeighboursDataForPowerUp(Point powerUpPoint, ObjectTypeEnum powerUpType, ColorEnum powerUpColor);                
        List<Point> GetDataForPowerUpPrism(Point powerUpPoint, ColorEnum prismColor, bool destroyNeighborObstacles);

        // Get cells or Objects who need to find and actions
        List<T> GetGameObjectsByPoints(IEnumerable<Point> points, ObjectTypeEnum restrictionType);
        List<T> GetGameObjectsByPoints(IEnumerable<Point> points);
        List<T> GetGameObjectsByColor(ColorEnum color);
        List<T> GetGameObjectsByType(ObjectTypeEnum objectType);
        List<T> GetGameObjectsByGroup(ObjectGroupEnum objectGroup);
        List<T> GetGameObjectsByColorAndGroup(ColorEnum color, ObjectGroupEnum objectGroup);
        List<T> GetGameObjectsByPoints(IEnumerable<Point> points, Func<BaseGameObject, bool> validationRule);
        T GetGameObjectByPoint(Point point);
        List<T> GetSquareNeighboursAroundPoint(Point keyPoint);
        /// <summary>
        /// Takes no list and returns nothing, so any result is a change to the implementation's own
        /// state.
        /// </summary>
        void AddCrossPointsToTrack(Point point);
        List<Point> GetListOfPositionsByType(ObjectTypeEnum objectType);

        GridDimension Dimension { get; }

        ColorEnum GetRandomColorNear(Point point);

        List<ColorEnum> GetGemsColorsNear(List<Point> trackedPoints);

        List<T> GetPrisonersNear(Point coordinates);

        List<T> GetValidGameObjects(Func<BaseGameObject, bool> validationRule);

        bool IsActiveMovement();

        /// <summary>
        /// Takes a list of BaseGameObject rather than T.
        /// </summary>
        void RefreshObjectsList(List<BaseGameObject> objectsList);
    }
}
