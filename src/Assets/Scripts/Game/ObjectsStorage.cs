/*
 * Keeps one shared list of board objects of type T. It also keeps a per-feature flag that records
 * whether objects of that feature have been added. InitInstance creates the storage and Instance
 * reads it. Most AddGameObject overloads clone a prefab from PoolManager, take its T component,
 * let the Configurator configure it, set its coordinates, set its feature flag true, store it
 * unless it is a text, bonus or effect type, and usually raise Changed. The Remove methods take an
 * object out, raise Changed and clear the feature flag once no object of that type remains. The
 * lookup methods search the stored list by grid position or by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game
{
    public class ObjectsStorage <T> : IObjectStorage<T> where T : BaseGameObject 
    {   
        /// <summary>
        /// Static fields of a generic class are separate for each closed type, so each T has its
        /// own instance. It is null until InitInstance runs and becomes null again after
        /// DestroyInstance.
        /// </summary>
        private static ObjectsStorage<T> _instance; 

        private readonly List<T> _objectsStorageList;
        private readonly GridDimension _gridDimension;
        private readonly IConfigurator<T> _configurator;
        /// <summary>
        /// Starts with every enum value set to false. The add paths write true, and the remove
        /// paths write false again once no object of that type is left.
        /// </summary>
        private Dictionary<GameFeatureTypeEnum, bool> _dictionaryParamArray;

        private ObjectsStorage(GridDimension gridDimension)
        {
            _objectsStorageList = new List<T>(); 
            _gridDimension = gridDimension;
            // The configurator is given this storage. SetStrategyConfiguration uses it for every
            // object that is cloned from the pool.
            _configurator = new Configurator<T>(this);
            InitDictionaryParamAray();
        }

        public event EventHandler<EventArgsGeneric<object>> Changed;

        private void InitDictionaryParamAray()
        {
            _dictionaryParamArray = new Dictionary<GameFeatureTypeEnum, bool>();
            // Enum.GetValues yields each defined value, so every feature has a key before any add
            // or remove writes to it.
            Array values = Enum.GetValues(typeof (GameFeatureTypeEnum));  
            foreach (GameFeatureTypeEnum featureType in values)
            {
                _dictionaryParamArray[featureType] = false;
            }
        }   

        public static IObjectStorage<T> Instance
        {
            get
            {
                // Without a prior InitInstance call this logs an error and still returns null, so
                // callers get null rather than an exception here.
                if (_instance == null)
                {
                    DebugLogger.LogError("At first it requires to init ObjectStorage by InitInstance static method.");
                }
                return _instance;
            }
        }

        public IConfigurator<T> Configurator
        {
            get { return _configurator; }
        }

        public Dictionary<GameFeatureTypeEnum, bool> DictionaryParamArray
        {
            get { return _dictionaryParamArray; }
        }

        public List<T> ObjectsStorageList
        {
            get { return _objectsStorageList; }
        }

        public GridDimension Dimension
        {
            get { return _gridDimension; }
        }

        public void AddGameObject(T gemGameObject)
        {
            // This overload resets the coordinates and adds the object with no type filter. It
            // does not run the configurator or change the feature flags.
            gemGameObject.Coordinates = Point.Default;
            _objectsStorageList.Add(gemGameObject);

            OnChanged("Add Game Object Event", gemGameObject);
        }

        public void AddGameObject(UnityEngine.GameObject gameObject)
        {
            // Needs the GameObject to carry a T component. The object gets no configuration and
            // its feature flag is left unchanged.
            T currentGameObject = gameObject.GetComponent<T>();
            currentGameObject.Coordinates = Point.Default;
            AddToStorageListWithFiltering(currentGameObject);
            OnChanged("Add Game Object Event", currentGameObject);
        }

        private void AddToStorageListWithFiltering(T baseObject)
        {
            // Text, bonus and effect objects stay out of the list, so counts and position lookups
            // ignore them. The effect check matches the enum member's name by prefix. Callers
            // still set the feature flag and raise Changed for objects excluded here.
            if (baseObject.ObjectType != ObjectTypeEnum.ScoreText
                && baseObject.ObjectType != ObjectTypeEnum.ObjectiveBonus
                && baseObject.ObjectType != ObjectTypeEnum.MatchBonusText
                && !baseObject.ObjectType.ToString().StartsWith("CFXM3")
                && !baseObject.ObjectType.ToString().StartsWith("Effect"))
            {
                _objectsStorageList.Add(baseObject);
            }
        }

        public void AddGameObject(ObjectTypeEnum objectTypeEnum, out T baseGameObject)
        {
            PoolManager poolManager = PoolManager.Instance;
            // Object.Instantiate clones whatever the pool returns, so each call creates a new
            // scene object.
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum));
            T go = source.GetComponent<T>();
            // This overload configures the object with no init info.
            SetStrategyConfiguration(go, new ResourceIdentifier ( objectTypeEnum ), null);
            baseGameObject = go;
            go.Coordinates = Point.Default;
            // The feature flag becomes true even when the filter below keeps the object out of the
            // list.
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum)] = true;
            AddToStorageListWithFiltering(go);
            OnChanged("Add Game Object Event", go);
        }
        
        public void AddGameObject(ObjectTypeEnum objectTypeEnum)
        {
            PoolManager poolManager = PoolManager.Instance;
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum));
            T go = source.GetComponent<T>();
            SetStrategyConfiguration(go, new ResourceIdentifier(objectTypeEnum), null);
            go.Coordinates = Point.Default;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum)] = true;
            AddToStorageListWithFiltering(go);
            OnChanged("Add Game Object Event", go);
        }

        public void AddGameObject(ObjectTypeEnum objectTypeEnum, Point point, out T baseObject, bool subscribeToSuperVisor = true )
        {
            // When the pool has nothing for this type, the method returns with a null out value
            // and changes neither the list nor the flags. The pool is queried again below to get
            // the prefab to clone.
            if ( PoolManager.Instance.GetInstanceByType(objectTypeEnum) == null )
            {
                baseObject = null;
                return;
            }

            PoolManager poolManager = PoolManager.Instance;
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum));
            baseObject = source.GetComponent<T>();
            SetStrategyConfiguration(baseObject , new ResourceIdentifier( objectTypeEnum ), null);
            baseObject.Coordinates = point;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum)] = true;
            AddToStorageListWithFiltering(baseObject);
            // When subscribeToSuperVisor is false, the object is still stored and flagged, but
            // Changed listeners are not told.
            if (subscribeToSuperVisor)
            {
                OnChanged("Add Game Object Event", baseObject);
            }
        }

        public void AddGameObject(ResourceIdentifier objectTypeEnum, Point point, out T baseObject, bool subscribeToSuperVisor = true)
        {
            PoolManager poolManager = PoolManager.Instance;
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum)) as UnityEngine.GameObject;
            baseObject = source.GetComponent<T>();
            SetStrategyConfiguration(baseObject, objectTypeEnum, null);
            baseObject.Coordinates = point;
            // The identifier overloads also copy the identifier's Color onto the object after
            // configuring it.
            baseObject.Color = objectTypeEnum.Color;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum.GameObjectType)] = true;
            AddToStorageListWithFiltering(baseObject);
            if (subscribeToSuperVisor)
            {
                OnChanged("Add Game Object Event", baseObject);
            }
        }

        public void AddGameObject(ResourceIdentifier objectTypeEnum, object initInfo, Point point, out T baseObject, bool subscribeToSuperVisor = true)
        {
            PoolManager poolManager = PoolManager.Instance;
            UnityEngine.GameObject source = null;
            // A failed Instantiate only logs the identifier; the exception is not rethrown.
            try
            {
                source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum)) as UnityEngine.GameObject;

            }
            catch (Exception)
            {
                DebugLogger.Log(objectTypeEnum);
            }
            baseObject = source.GetComponent<T>() ;
            SetStrategyConfiguration(baseObject, objectTypeEnum, initInfo);
            // Initialize gets the same initInfo the configurator saw, and runs before coordinates
            // and color are applied.
            baseObject.Initialize(initInfo);
            baseObject.Coordinates = point;
            baseObject.Color = objectTypeEnum.Color;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum.GameObjectType)] = true;
            AddToStorageListWithFiltering(baseObject);
            if (subscribeToSuperVisor)
            {
                OnChanged("Add Game Object Event", baseObject);
            }
        }

        public void AddGameObject(ObjectTypeEnum objectTypeEnum, Point point, bool subscribeToSuperVisor = true )
        {
            PoolManager poolManager = PoolManager.Instance;
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum));
            T go = source.GetComponent<T>();
            SetStrategyConfiguration(go, new ResourceIdentifier ( objectTypeEnum ), null);

            go.Coordinates = point;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum)] = true;
            AddToStorageListWithFiltering(go);
            if (subscribeToSuperVisor)
            {
                OnChanged("Add Game Object Event", go);
            }
        }

        public void AddGameObject(ObjectTypeEnum objectTypeEnum, FloatPoint point, out T baseGameObject)
        {
            PoolManager poolManager = PoolManager.Instance;
            var source = Object.Instantiate(poolManager.GetInstanceByType(objectTypeEnum));
            T go = source.GetComponent<T>();
            SetStrategyConfiguration(go , new ResourceIdentifier( objectTypeEnum ), null);

            // Sets floating-point coordinates instead of grid coordinates, and raises no Changed
            // event.
            go.CoordinatesFloat = point;
            baseGameObject = go;
            _dictionaryParamArray[Helper.ConvertToGameFeature(objectTypeEnum)] = true;
            AddToStorageListWithFiltering(go);
        }

        private void SetStrategyConfiguration(T baseGameObject, ResourceIdentifier objectType, object initInfo)
        {
            _configurator.SetConfiguration(baseGameObject, objectType , initInfo);
        }

        public void RemoveGameObject(UnityEngine.GameObject gameObject)
        {
            _objectsStorageList.Remove(gameObject.GetComponent<T>());
            T baseGameObject = gameObject.GetComponent<T>();
            ObjectTypeEnum detectedType = baseGameObject.ObjectType;
            // Listeners hear of the removal before DestroyEffect and DestroyObject run, so they
            // still see a live object.
            OnChanged("Remove Game Object Event", baseGameObject);
            if (baseGameObject != null)
            {
                baseGameObject.DestroyEffect();   
                baseGameObject.DestroyObject();   
            }
            // Example: with two stored objects of a type, the first removal leaves one match and
            // the flag stays true; the second leaves none and sets it false. ObstacleDigging keeps
            // its flag true once it has been set.
            var availableObjects = Helper.FindAll(_objectsStorageList, o => o.ObjectType == detectedType);
            if (availableObjects.Count == 0 && detectedType != ObjectTypeEnum.ObstacleDigging)
            {
                _dictionaryParamArray[Helper.ConvertToGameFeature(detectedType)] = false;
            }

        }

        /// <summary>
        /// Unlike the GameObject overload, this one does not destroy the object; that is left to
        /// the caller.
        /// </summary>
        public void RemoveGameObject(T gemGameObject)
        {
            _objectsStorageList.Remove(gemGameObject);
            ObjectTypeEnum detectedType = gemGameObject.ObjectType;
            OnChanged("Remove Game Object Event", gemGameObject);
            var availableObjects = Helper.FindAll(_objectsStorageList, o => o.ObjectType == detectedType);
            if (availableObjects.Count == 0 && detectedType != ObjectTypeEnum.ObstacleDigging)
            {
                _dictionaryParamArray[Helper.ConvertToGameFeature(detectedType)] = false;
            }

        }
        
        public int GetTotalCount()
        {
            return ObjectsStorageList.Count();
        }

        /// <summary>
        /// Returns the first object at the point that is not moving and is not a text or bonus
        /// object, or null. When several match, list order decides which one is returned.
        /// </summary>
        public T GetGameObjectNotAtMovingByPosition( Point point)
        {
            T foundGameObject = null;
            foreach (var gameObject in ObjectsStorageList)
            {
                if ( gameObject.Coordinates == point
                    && !gameObject.IsAtMoving
                    && gameObject.ObjectType != ObjectTypeEnum.ScoreText
                    && gameObject.ObjectType != ObjectTypeEnum.MatchBonusText
                    && gameObject.ObjectType != ObjectTypeEnum.ObjectiveBonus
                   )
                {
                    foundGameObject = gameObject;
                    return foundGameObject;
                }
            }
            return foundGameObject;
        }

        private List<Point> GetPositionsList(List<T> listOfObjects)
        {
            // Returns null rather than an empty list, so GetListOfPositionsByType yields null for
            // a type with no stored objects.
            if (listOfObjects.Count == 0)
            {
                return null;
            }
            var listOfPositions = new List<Point>();
            foreach (var element in listOfObjects)
            {
                listOfPositions.Add(element.Coordinates);
            }
            return listOfPositions;
        }

        public T GetGameObjectByPosition(Point point, ObjectTypeEnum restrictionType)
        {
            // Skips only restrictionType. Moving objects and text objects can still be returned.
            // Returns null when nothing matches.
            return ObjectsStorageList.Find(o => o.Coordinates == point && !(o.ObjectType == restrictionType));
        }

        public T GetGameObjectMovableByPosition(Point point)
        {
            T foundGameObject = null;
            // Takes the first match using the same filter as GetGameObjectNotAtMovingByPosition.
            // The query below only checks how many matches exist.
            foreach (var gameObject in ObjectsStorageList)
            {
                if ( gameObject.Coordinates == point
                    && !gameObject.IsAtMoving
                    && gameObject.ObjectType != ObjectTypeEnum.ScoreText
                    && gameObject.ObjectType != ObjectTypeEnum.MatchBonusText
                    && gameObject.ObjectType != ObjectTypeEnum.ObjectiveBonus
                   )
                {
                    foundGameObject = gameObject;
                    break;
                }
            }
            // found is a deferred LINQ query, so each Count() and the foreach re-run the filter
            // over the current list.
            var found = _objectsStorageList.Where(o => o.Coordinates == point
                                                 && !o.IsAtMoving
                                                 && o.ObjectType != ObjectTypeEnum.ScoreText
                                                 && o.ObjectType != ObjectTypeEnum.MatchBonusText
                                                 && o.ObjectType != ObjectTypeEnum.ObjectiveBonus);
            if (found.Count() == 0)
            {
                return null;
            }
            // Several matches are logged with their grid and transform coordinates, but the first
            // match is still returned.
            if (found.Count() > 1)
            {
                DebugLogger.LogError("Two objects are in the same Position in Grid");
                foreach (var element in found)
                {
                    DebugLogger.Log(element.CoordinateX + " , " + element.CoordinateY);
                    DebugLogger.Log(element.transform.position.x + " , " + (element.transform.position).y);
                }
            }
            return foundGameObject;
        }

        public List<T> GetListOfObjectsByType(ObjectTypeEnum requiredType)
        {
            return Helper.FindAll(ObjectsStorageList, o => o.ObjectType == requiredType);
        }

        public List<Point> GetListOfPositionsByType(ObjectTypeEnum requiredType)
        {
            return GetPositionsList(GetListOfObjectsByType(requiredType));
        }

        /// <summary>
        /// True only when some object is both moving and scaling down; a moving object that is not
        /// scaling down does not count.
        /// </summary>
        public bool IsObjectsAtMoveAndAtScaleDown()
        {
            for (int i = 0; i < ObjectsStorageList.Count; i++)
            {
                if (ObjectsStorageList[i].IsAtMoving)
                {
                    if (ObjectsStorageList[i].IsAtScaleDown)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsObjectsAtMoveOwnTrack()
        {
            for (int i = 0; i < ObjectsStorageList.Count; i++)
            {
                if (ObjectsStorageList[i].IsAtOwnTrackList)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the static instance for this T. Reads of Instance then log and return null until
        /// InitInstance runs again. This object's list and Changed subscribers are left as they
        /// are.
        /// </summary>
        public void DestroyInstance()
        {
            _instance = null;
        }

        public static void InitInstance(GridDimension gridDimension)
        {
            // A second call while an instance exists does nothing, so a different grid dimension
            // is ignored until DestroyInstance.
            if (_instance == null)
            {
                _instance = new ObjectsStorage<T>(gridDimension);
            }
        }

        #region Metthods

        private void OnChanged(string eventInfo, object someObject)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a null invocation.
            EventHandler<EventArgsGeneric<object>> handler = Changed;
            if (handler != null)
            {
                var e = new EventArgsGeneric<object>
                {
                    Info = eventInfo,
                    SomeObject = someObject
                };
                handler(this, e);
            }
        }
        #endregion
    }
}
