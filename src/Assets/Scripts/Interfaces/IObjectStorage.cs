/*
 * Declares a typed store of game objects, constrained to BaseGameObject subtypes. Objects are
 * added from an instance, a Unity GameObject, an ObjectTypeEnum or a ResourceIdentifier,
 * optionally at a grid Point or FloatPoint. They are removed by instance or GameObject and looked
 * up by position or by type. The store also exposes the grid dimension, a per-feature flag table,
 * the object configurators and a Changed event.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Interfaces
{    
    public interface IObjectStorage<T>  where T : BaseGameObject        
    {
        event EventHandler<EventArgsGeneric<object>> Changed;
        void AddGameObject(T gemGameObject);
        void AddGameObject(GameObject gameObject);

        void AddGameObject(ObjectTypeEnum objectType);
        /// <summary>
        /// Overloads with an out parameter hand back the created object; subscribeToSuperVisor
        /// defaults to true when omitted.
        /// </summary>
        void AddGameObject(ObjectTypeEnum objectType, Point point, out T baseGameObject,bool subscribeToSuperVisor = true);
        void AddGameObject(ResourceIdentifier gemGameObject, Point objectTypeEnum, out T baseGameObject,bool subscribeToSuperVisor = true);
        void AddGameObject(ResourceIdentifier gemGameObject, object initInfo, Point objectTypeEnum, out T baseGameObject,bool subscribeToSuperVisor = true);
        void AddGameObject(ObjectTypeEnum objectType, Point point,bool subscribeToSuperVisor = true);
        /// <summary>
        /// The FloatPoint overload and the overload without a position take no
        /// subscribeToSuperVisor flag.
        /// </summary>
        void AddGameObject(ObjectTypeEnum objectType, FloatPoint point, out T baseGameObject);
        void AddGameObject(ObjectTypeEnum objectType, out T baseGameObject);
        void RemoveGameObject(GameObject gameObject);
        void RemoveGameObject(T gemGameObject);

        /// <summary>
        /// Может возвращать null если не найдено Movable
        /// </summary>
        T GetGameObjectMovableByPosition(Point point);
        /// <summary>
        /// Может возвращать null если не найдено
        /// </summary>
        T GetGameObjectNotAtMovingByPosition(Point point);
        /// <summary>
        /// Может возвращать null если не найдено
        /// </summary>
        T GetGameObjectByPosition(Point point, ObjectTypeEnum restrictionType = ObjectTypeEnum.ScoreText);
        int GetTotalCount();
        List<T> ObjectsStorageList { get; }
        void DestroyInstance();
        List<T> GetListOfObjectsByType(ObjectTypeEnum requiredType);
        List<Point> GetListOfPositionsByType(ObjectTypeEnum requiredType);
        bool IsObjectsAtMoveAndAtScaleDown();
        bool IsObjectsAtMoveOwnTrack();

        GridDimension Dimension { get; }
        /// <summary>
        /// Holds one bool per GameFeatureTypeEnum key.
        /// </summary>
        Dictionary<GameFeatureTypeEnum, bool> DictionaryParamArray { get; }

        /// <summary>
        /// Все Конфигураторы объектов
        /// </summary>
        IConfigurator<T> Configurator { get; }
    }
}
