/*
 * Keeps one cached template object per ResourceIdentifier for gems, bombs, arrows, the prism,
 * empty blocks and other board objects. Awake seeds the cache from inspector-assigned prefabs and
 * loads the line and power-up hint resources. Any identifier not yet cached is loaded from its
 * resource path on first request and stored, so later requests return that same object; nothing
 * here instantiates copies. Lookups by identifier fall back from the full identifier to
 * colour-only, location-only and finally type-only entries. The class is a singleton: Instance
 * creates a GameObject carrying the component when none exists.
 */
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.PowerUpsHints;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.Managers
{
    public class PoolManager : MonoBehaviour
    {
        #region fields

        /// <summary>
        /// Inspector slots; each non-null prefab is registered under its type, or type plus colour,
        /// in InitStorageDictionary.
        /// </summary>
        [SerializeField]
        private GameObject _gemBlue;

        [SerializeField]
        private GameObject _gemYellow;

        [SerializeField]
        private GameObject _gemGreen;

        [SerializeField]
        private GameObject _gemRed;

        [SerializeField]
        private GameObject _gemPurple;

        [SerializeField]
        private GameObject _bombBlue;

        [SerializeField]
        private GameObject _bombYellow;

        [SerializeField]
        private GameObject _bombGreen;

        [SerializeField]
        private GameObject _bombRed;

        [SerializeField]
        private GameObject _bombPurple;

        [SerializeField]
        private GameObject _arrowBlue;

        [SerializeField]
        private GameObject _arrowYellow;

        [SerializeField]
        private GameObject _arrowGreen;

        [SerializeField]
        private GameObject _arrowRed;

        [SerializeField]
        private GameObject _arrowPurple;

        [SerializeField]
        private GameObject _prism;

        [SerializeField]
        private GameObject _emptyBlock;

        /// <summary>
        /// Every lookup builds a fresh ResourceIdentifier, so cache hits depend on how
        /// ResourceIdentifier defines equality.
        /// </summary>
        private Dictionary<ResourceIdentifier, GameObject> _storageOfInstances;

        /// <summary>
        /// Static reference shared by Instance, Awake and DestroyInstance.
        /// </summary>
        private static PoolManager _instance;

        private GameObject _lineGameObject;

        /// <summary>
        /// Loaded once in Awake with PowerUpHintView as the requested type, so the reference is the
        /// component rather than its GameObject.
        /// </summary>
        private PowerUpHintView _powerUpHintGameObject;

        /// <summary>
        /// Loaded only on first access to MixFillBarGameObject.
        /// </summary>
        private GameObject _mixFillBarGameObject;
        #endregion

        #region methods

        private void InitStorageDictionary()
        {
            _storageOfInstances = new Dictionary<ResourceIdentifier, GameObject>();
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.GemBlue)] = _gemBlue;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.GemYellow)] = _gemYellow;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.GemGreen)] = _gemGreen;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.GemRed)] = _gemRed;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.GemPurple)] = _gemPurple;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, ColorEnum.Blue)] = _bombBlue;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, ColorEnum.Green)] = _bombGreen;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, ColorEnum.Yellow)] = _bombYellow;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, ColorEnum.Red)] = _bombRed;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, ColorEnum.Purple)] = _bombPurple;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, ColorEnum.Blue)] = _arrowBlue;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, ColorEnum.Green)] = _arrowGreen;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, ColorEnum.Yellow)] = _arrowYellow;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, ColorEnum.Red)] = _arrowRed;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, ColorEnum.Purple)] = _arrowPurple;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.PowerUpPrism)] = _prism;
            _storageOfInstances[new ResourceIdentifier(ObjectTypeEnum.EmptyBlock)] = _emptyBlock;
            // Fields left empty in the inspector are dropped, so those prefabs load from Resources.
            foreach (var key in new List<ResourceIdentifier>(_storageOfInstances.Keys))
            {
                // Keys are walked over a copied list because removing from a dictionary while
                // enumerating its own Keys throws InvalidOperationException.
                if (_storageOfInstances[key] == null)
                {
                    _storageOfInstances.Remove(key);
                }
            }
        }

        private void Awake()
        {
            // A second PoolManager destroys its own GameObject, and the first one stays registered
            // in _instance.
            if (_instance != null && _instance != this)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = this;
            }
            // The cache has to exist before any GetInstanceByType or InitInstanceByType call,
            // because they read _storageOfInstances without a null check.
            InitStorageDictionary();
            InitLineObjects();
            InitPowerUpHints();
        }

        private void InitLineObjects()
        {
            _lineGameObject = ResourceHelper.Load(Strings.UriResourceLine) as GameObject;
        }

        private void InitPowerUpHints()
        {
            _powerUpHintGameObject =
                Resources.Load(Strings.UriResourcePowerUpHint, typeof (PowerUpHintView)) as PowerUpHintView;
        }

        /// <summary>
        /// Drops the cache and the static reference; the next Instance access then creates a new
        /// PoolManager GameObject instead of returning this one.
        /// </summary>
        public void DestroyInstance()
        {
            _storageOfInstances = null;
            _instance = null;
        }

        public static PoolManager Instance
        {
            get
            {
                // Unity's overloaded == also treats a destroyed component as null, so a destroyed
                // instance is replaced as well.
                if (_instance == null)
                {
                    _instance = new GameObject("PoolManager").AddComponent<PoolManager>();
                }

                return _instance;
            }
        }

        public GameObject LineGameObject
        {
            get { return _lineGameObject; }
        }

        public PowerUpHintView PowerUpHintObject
        {
            get { return _powerUpHintGameObject; }
        }

        public GameObject MixFillBarGameObject
        {
            get
            {
                // A failed load leaves the field null, so the load is tried again on the next
                // access.
                if (_mixFillBarGameObject == null)
                {
                    _mixFillBarGameObject = Resources.Load(Strings.UriResourceMixFillBar) as GameObject;
                }
                return _mixFillBarGameObject;
            }
        }

        public GameObject GetInstanceByType(ObjectTypeEnum objectTypeEnum)
        {
            var resourceIds = new ResourceIdentifier(objectTypeEnum);
            // The loaded result is stored even when it is null, and from then on ContainsKey is
            // true, so later calls return that cached value without loading again.
            if (!_storageOfInstances.ContainsKey(resourceIds))
            {
                var instanceObject = ResourceHelper.Load(Strings.GetUriResource(resourceIds)) as GameObject;
                _storageOfInstances[resourceIds] = instanceObject;
            }
            return _storageOfInstances[resourceIds];
        }

        public Object GetInstanceByType(ResourceIdentifier resource)
        {
            // Without a colour or a location, the identifier means the same as its type alone.
            if ((resource.Color == ColorEnum.Undefined) && !resource.LocationType.HasValue)
            {
                return GetInstanceByType(resource.GameObjectType);
            }
            // For a bomb with colour Red and some location, the order is: the full identifier,
            // then (bomb, Red), then (bomb, location); each is served from the cache, or loaded
            // and cached when UriResourceDictionaryMainObjects has a path for it, and otherwise
            // skipped.
            var searchOrder = new List<ResourceIdentifier>();
            searchOrder.Add(resource);
            searchOrder.Add(new ResourceIdentifier(resource.GameObjectType, resource.Color));
            searchOrder.Add(new ResourceIdentifier(resource.GameObjectType, resource.LocationType));

            foreach (var id in searchOrder)
            {
                if (!_storageOfInstances.ContainsKey(id))
                {
                    if (Strings.UriResourceDictionaryMainObjects.ContainsKey(id))
                    {
                        var instanceObject =
                            ResourceHelper.Load(Strings.UriResourceDictionaryMainObjects[id]) as GameObject;
                        _storageOfInstances[id] = instanceObject;
                        return instanceObject;
                    }
                }
                else
                {
                    return _storageOfInstances[id];
                }
            }
            // Reached only when none of the three identifiers is cached or mapped to a path.
            return GetInstanceByType(resource.GameObjectType);
        }

        public void InitInstanceByType(ObjectTypeEnum objectTypeEnum)
        {
            InitInstanceByType(new ResourceIdentifier(objectTypeEnum));
        }

        public void InitInstanceByType(ResourceIdentifier objectTypeEnum)
        {
            // Preloads into the cache without returning anything; the path comes only from
            // UriResourceDictionaryMainObjects, not from Strings.GetUriResource.
            if (!_storageOfInstances.ContainsKey(objectTypeEnum))
            {
                var instanceObject =
                    ResourceHelper.Load(Strings.UriResourceDictionaryMainObjects[objectTypeEnum])
                        as GameObject;
                _storageOfInstances[objectTypeEnum] = instanceObject;
            }
        }
        #endregion
    }
}
