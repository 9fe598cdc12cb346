/*
 * Decides which object to spawn into a grid cell and keeps the counters that steer those
 * decisions. A spawn request first tries a weighted draw among the tracked special types (eggs,
 * dragons, captured dragonlings). Each type's weight depends on how its on-scene count compares
 * with its minimum, its maximum and its remaining target. When that draw yields nothing, an
 * ordinary object type and a color are drawn from the spawn settings. Three handlers on the cell
 * supervisor's Changed event keep the shared state current: special-item counts, collected counts
 * and per-color percentages of the grid, which lower the chances of colors already over their
 * configured share.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.IRandomServiceImplementations;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.DataProvider
{
    internal class DataProvider : IDataProvider
    {
		/// <summary>
		/// Null until SetLevelData receives a level; the spawn and parameterless color methods
		/// dereference it, so a level must be set before they are called.
		/// </summary>
		private LevelData _currentLevelData;
        private readonly IObjectStorage<BaseGameObject> _objectStorage;
        private readonly ICellSuperVisor _cellSuperVisor;
        private readonly RandomProvider _randomService;
        /// <summary>
        /// Per special object type: min and max on-scene bounds, how many are on scene, and how
        /// many are collected against the target. Egg and Dragon are present from construction;
        /// CapturedDragonling is added only once level data is set.
        /// </summary>
        private readonly Dictionary<ObjectTypeEnum, GameObjectAppearingData> _dictionarySpecificItemsData;
        /// <summary>
        /// Running count and integer percentage of each color on the grid, with one entry per
        /// ColorEnum value except Undefined.
        /// </summary>
        private Dictionary<ColorEnum, ColorRatio> _colorsRatio;
		
		
        public DataProvider(IObjectStorage<BaseGameObject> objectStorage, ICellSuperVisor cellSuperVisor)
        {
            _cellSuperVisor = cellSuperVisor;
            _objectStorage = objectStorage;
            _randomService = new RandomProvider();
			_dictionarySpecificItemsData = new Dictionary<ObjectTypeEnum, GameObjectAppearingData>();
            _colorsRatio = new Dictionary<ColorEnum, ColorRatio>();
            
			
			// Both dictionaries are filled before the handlers are subscribed, so any Changed
			// event finds every tracked key present.
			InitDefaultSpecificItemsData();
            InitDefaultColors();
			
			// All three handlers listen to the same event and filter on its Info string: a removal
			// reaches both OnDeleteObject and CellSuperVisor_Changed, and a game start or scroll
			// reaches both OnGameStartedAndScreenScrolled and CellSuperVisor_Changed.
			_cellSuperVisor.Changed += OnDeleteObject;
			_cellSuperVisor.Changed += OnGameStartedAndScreenScrolled;
            _cellSuperVisor.Changed += CellSuperVisor_Changed;
			
			
        }

        private void InitDefaultColors()
        {
            // Undefined gets no entry, so the ContainsKey checks in the ratio handlers skip cells
            // and objects of that color.
            foreach (ColorEnum color in Enum.GetValues(typeof(ColorEnum)))
            {
                if (color != ColorEnum.Undefined)
                {
                    _colorsRatio[color] = new ColorRatio();
                }
            }
        }

        
		/// <summary>
        /// Default amount of objects with specific types.
        /// </summary>
        private void InitDefaultSpecificItemsData()
        {
            // Arguments are min, max, on-scene, target and collected: no minimum, at most one on
            // scene, and two wanted in total.
            _dictionarySpecificItemsData.Add(ObjectTypeEnum.Egg, new GameObjectAppearingData(0, 1, 0, 2, 0));
            _dictionarySpecificItemsData.Add(ObjectTypeEnum.Dragon, new GameObjectAppearingData(0, 1, 0, 2, 0));
        }

        private void GetSpecificItemsDataFromLevelData()
        {
            // Replacing the entries rather than editing them resets the on-scene and collected
            // counts to zero for the new level; eggs aim at the dragonling-saving target and
            // dragons at the dragon-drop target.
            _dictionarySpecificItemsData[ObjectTypeEnum.Egg] = new GameObjectAppearingData(
                _currentLevelData.MinEgg,
                _currentLevelData.MaxEgg,
                0,
                _currentLevelData.TargetSaveDragonling,
                0
            );
            _dictionarySpecificItemsData[ObjectTypeEnum.Dragon] = new GameObjectAppearingData(
                _currentLevelData.MinDragon,
                _currentLevelData.MaxDragon,
                0,
                _currentLevelData.TargetDropDragon,
                0
            );
            _dictionarySpecificItemsData[ObjectTypeEnum.CapturedDragonling] = new GameObjectAppearingData(
                _currentLevelData.MinCapturedDragonling,
                _currentLevelData.MaxCapturedDragonling,
                0,
                _currentLevelData.TargetCapturedDragonlings,
                0
            );
        }

        /// <summary>
        /// Set level data for data provider.
        /// </summary>
        /// <param name="currentLevelData">Selected level data.</param>
        public void SetLevelData(LevelData currentLevelData)
        {
            _currentLevelData = currentLevelData;
            // A null level keeps the previous specific-item data instead of clearing it.
            if (_currentLevelData != null)
            {
                GetSpecificItemsDataFromLevelData();
            }
        }

        /// <summary>
        /// Update number of objects with specific types
        /// </summary>
        private void OnDeleteObject(object sender, BaseGameObjectEventArgs e)
        {
            // The SpecificItemsOnScene setter ignores negative values, so a removal when the count
            // is already zero leaves it at zero; removed objects of untracked types change
            // nothing.
            if (e.Info == "Remove Game Object Event")
            {
                foreach (var pair in _dictionarySpecificItemsData)
                {
                    if (e.GemObjectSender.ObjectType == pair.Key)
                    {
                        _dictionarySpecificItemsData[pair.Key].SpecificItemsOnScene--;
                        return;

                    }
                }

            }
            // Collecting raises CurrentAmount, which shrinks the remaining target that
            // TargetAmountCreated compares against.
            if (e.Info == "Game Object collected Event")
            {
                foreach (var pair in _dictionarySpecificItemsData)
                {
                    if (e.GemObjectSender.ObjectType == pair.Key)
                    {
                        _dictionarySpecificItemsData[pair.Key].CurrentAmount++;
                        return;

                    }
                }

            }
        }

        private void OnGameStartedAndScreenScrolled(object sender, BaseGameObjectEventArgs e)
        {
            // Recounting from the object storage replaces the incremental counters with the number
            // of objects actually present after a start or scroll.
            if (e.Info == "Game started event" || e.Info == "Game screen scroll completed event")
            {
				foreach (var item in _dictionarySpecificItemsData)
				{
					item.Value.SpecificItemsOnScene = _objectStorage.GetListOfObjectsByType(item.Key).Count;
				}
            }
        }
		
        public RandomProvider RandomProvider
        {
            get { return _randomService; }
        }
        /// <summary>
        /// Types of game object, which controlled in DataProvider.
        /// </summary>
        public ObjectTypeEnum[] ObjectTypes
        {
            get
            {
                // A new array is built on each read, so a caller changing it does not affect later
                // reads.
                return new[]
                {
	                ObjectTypeEnum.GemBlue,
					ObjectTypeEnum.GemRed,
					ObjectTypeEnum.GemGreen,
					ObjectTypeEnum.GemYellow,
					ObjectTypeEnum.GemPurple
                };
            }
        }

        public DataProviderMode Mode { get; set; }

        public LevelData CurrentLevelData
        {
            get { return _currentLevelData; }
            // Routed through SetLevelData so that assigning a level also rebuilds the
            // specific-item data.
            set { SetLevelData(value); }
        }

        /// <summary>
        /// Uses the current level's spawn settings; a tracked special object takes precedence, and
        /// an ordinary object is drawn only when none is chosen.
        /// </summary>
        public BaseGameObject GetGameObjectForTopAdding(Point point)
        {
            BaseGameObject gameObject = GetSpecificGameObject(point, _currentLevelData.SpawnSettings);
            // The object's bool conversion is false for the null that GetSpecificGameObject
            // returns when no special type is picked.
            if (gameObject)
            {
                return gameObject;
            }
            else
            {
                gameObject = AddGameObject(point, _currentLevelData.SpawnSettings);
                return gameObject;
            }
        }

        /// <summary>
        /// Same two-step choice as GetGameObjectForTopAdding, but with caller-supplied spawn
        /// settings.
        /// </summary>
        public BaseGameObject GetGameObjectForAdding(Point point, SpawnSettings spawnSettings)
        {
            BaseGameObject gameObject = GetSpecificGameObject(point, spawnSettings);
            if (gameObject)
            {
                return gameObject;
            }
            else
            {
                gameObject = AddGameObject(point, spawnSettings);
                return gameObject;
            }

        }
		
		/// <summary>
		/// Each tracked type with a positive configured chance and an unmet target enters the draw
		/// with a weight from GetCurrentProbabilityOfSpecificItem: 100 below its minimum, the
		/// configured chance between minimum and maximum, and 0 at or above the maximum.
		/// SpecificItemsChances is indexed by every tracked type, so it needs an entry for each.
		/// </summary>
		private BaseGameObject GetSpecificGameObject(Point point, SpawnSettings spawnSettings)
        {
            var dictionaryOfObjectTypeWithChance = new Dictionary<ObjectTypeEnum, int>();

            foreach (var pair in _dictionarySpecificItemsData)
            {
                var chance = spawnSettings.SpecificItemsChances[pair.Key];
                if (chance > 0 && !pair.Value.TargetAmountCreated())
                    dictionaryOfObjectTypeWithChance[pair.Key] = pair.Value.GetCurrentProbabilityOfSpecificItem(chance);
            }

            if (dictionaryOfObjectTypeWithChance.Count > 0)
            {
                ObjectTypeEnum objectType = ObjectTypeEnum.Undefined;

                // The weights are laid end to end as half-open bands over rolls 0..99. Example:
                // Egg 10 and Dragon 20 give [0,10) and [10,30). A roll of 25 picks Dragon. A roll
                // of 50 picks nothing, so objectType stays Undefined, CreateSpecificGameObject
                // returns null and the caller falls back to an ordinary object. A weight of 100
                // covers every roll only when it is the first band.
                int chance = Random.Range(0, 100);
                int left = 0;
                int right = 0;

                foreach (var pair in dictionaryOfObjectTypeWithChance)
                {
                    left = right;
                    right += pair.Value;
                    if (RandomCheck(left, right, chance))
                    {
                        objectType = pair.Key;
                        break;
                    }
                }
                return CreateSpecificGameObject(objectType, point);;
            }
            return null;
        }
		
        /// <summary>
        /// True when chance lies in [currentValue, targetValue); a zero-weight band has equal
        /// bounds and never matches.
        /// </summary>
        private bool RandomCheck(int currentValue, int targetValue, int chance)
        {
            if (chance >= currentValue && chance < targetValue)
            {
                return true;
            }
            return false;
        }
		
		/// <summary>
		/// Each created object is counted on scene at once, so later draws see it before any
		/// recount on start or scroll. Any type without a case, including Undefined, yields null.
		/// </summary>
		private BaseGameObject CreateSpecificGameObject(ObjectTypeEnum objectType, Point point)
        {
            BaseGameObject gameObject = null;
            switch (objectType)
            {
                case ObjectTypeEnum.Dragon:
                    
					// The dragon's color comes from the current level's color chances, and its
					// type comes from the level's location.
					var randColor = GetRandomColorInArray_DP();
                    var dragonType = LocationData.GetDragonTypeByLocation(_currentLevelData.LocationType);
                    DragonInfo dragonInfo = new DragonInfo(dragonType, _currentLevelData.DragonHp, _currentLevelData.DragonAttack);

                    _objectStorage.AddGameObject(new ResourceIdentifier(objectType, randColor, dragonType), dragonInfo, point, out gameObject);

                    _dictionarySpecificItemsData[objectType].SpecificItemsOnScene += 1;

                    return gameObject;

                case ObjectTypeEnum.Egg:
                    // Eggs carry no color, so Undefined is passed.
                    _objectStorage.AddGameObject(new ResourceIdentifier(objectType, ColorEnum.Undefined), point, out gameObject);

                    _dictionarySpecificItemsData[objectType].SpecificItemsOnScene += 1;

                    return gameObject;
				
				case ObjectTypeEnum.CapturedDragonling:
					randColor = GetRandomColorInArray_DP();
                    CapturedDragonlingInfo capturedDragonlingInfo = _currentLevelData.CapturedDragonlingInfo;

                    _objectStorage.AddGameObject(new ResourceIdentifier(objectType, randColor), capturedDragonlingInfo, point, out gameObject);

                    _dictionarySpecificItemsData[objectType].SpecificItemsOnScene += 1;
					            
                    return gameObject;
            }
            return gameObject;

        }
		
        public ObjectTypeEnum GetRandomOjectTypeInArray_DP()
        {
            return Helper.GetGemTypeByColor(GetRandomColorInArray_DP());
        }
		
        public ColorEnum GetRandomColorInArray_DP()
        {
            // Needs level data, which supplies both the spawn settings and the ratio settings.
            return GetRandomColorInArray_DP(_currentLevelData.SpawnSettings, _currentLevelData.GemsRatioSettings);
        }

        private ColorEnum GetRandomColorInArray_DP(SpawnSettings spawnSettings)
        {
            return GetRandomColorInArray_DP(spawnSettings, _currentLevelData.GemsRatioSettings);
        }
		
		public ColorEnum GetRandomColorInArray_DP(SpawnSettings spawnSettings, GemsRatioSettings gemsRatioSettings)
        {
            // Keys and values are copied into parallel arrays, so index i pairs a color with its
            // chance. Working on the copies lets the chances be reduced below without altering the
            // settings.
            var arrayOfColors = new ColorEnum[spawnSettings.ColorChances.Keys.Count];
            spawnSettings.ColorChances.Keys.CopyTo(arrayOfColors, 0);

            var arrayOfChances = new int[spawnSettings.ColorChances.Values.Count];
            spawnSettings.ColorChances.Values.CopyTo(arrayOfChances, 0);
			
			
            // Controll gems ratio presentation on level
            if (gemsRatioSettings != null && gemsRatioSettings.ControlEnabled)
            {
                // A color whose current grid percentage has reached its configured share has its
                // chance scaled by ReduceFactor and truncated. Example: chance 30, grid share 25
                // against a limit of 20, and ReduceFactor 0.5 give 15. Colors listed in the ratio
                // settings but absent from the chances are skipped.
                foreach (var colorRatioData in gemsRatioSettings.ColorsRatio)
                {
                    int index = Array.FindIndex(arrayOfColors, e => e == colorRatioData.Key);

                    if (index >= 0
                            && _colorsRatio[colorRatioData.Key].Ratio >= gemsRatioSettings.ColorsRatio[colorRatioData.Key])
                        arrayOfChances[index] = (int)(arrayOfChances[index] * gemsRatioSettings.ReduceFactor);
                }
            }
			
			// Checking, that spawn settings is not invalid
            if (gemsRatioSettings != null && Array.FindAll(arrayOfChances, e => e > 0).Length == 0)
                return GetRandomColorInArray_DP(spawnSettings, null);
            
			
			// This point is reached with at least one positive chance or with null ratio settings.
			// When the reduction had zeroed every chance, the method called itself once with null
			// settings, drawing from the unreduced chances, and the null also stops that call from
			// recursing again.
			return _randomService.GetRandomFromArrayWithProbability(arrayOfColors, arrayOfChances);

        }

        private BaseGameObject AddGameObject(Point point, SpawnSettings spawnSettings)
        {
            // A spawn type and a color are both drawn on every call, even for types that ignore
            // the color.
            var spawnObjectType = GetRandomSpawnObjectType(spawnSettings);
            var randomColorInArray = GetRandomColorInArray_DP(spawnSettings);

            ResourceIdentifier resourceId;
			object someObject = null;
			
			
            switch (spawnObjectType)
            {
                case SpawnObjectType.Gem:
                    resourceId = new ResourceIdentifier(Helper.GetGemTypeByColor(randomColorInArray), randomColorInArray);
                    break;
                case SpawnObjectType.Bomb:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.PowerUpBomb, randomColorInArray);
                    break;
                case SpawnObjectType.Arrow:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.PowerUpArrow, randomColorInArray);
                    break;
                case SpawnObjectType.Prism:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.PowerUpPrism, ColorEnum.Undefined);
                    break;
                case SpawnObjectType.MovingObstacle1:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.MovingObstacle, ColorEnum.Undefined);
                    // The integer passed as extra data to the storage is what tells apart the
                    // three obstacle variants, which share one object type.
                    someObject = 1;
                    break;
                case SpawnObjectType.MovingObstacle2:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.MovingObstacle, ColorEnum.Undefined);
                    someObject = 2;
                    break;
                case SpawnObjectType.MovingObstacle3:
                    resourceId = new ResourceIdentifier(ObjectTypeEnum.MovingObstacle, ColorEnum.Undefined);
                    someObject = 3;
                    break;
                // Any other spawn type falls back to a gem of the drawn color.
                default:
                    resourceId = new ResourceIdentifier(Helper.GetGemTypeByColor(randomColorInArray), randomColorInArray);
                    break;
            }

            BaseGameObject gameObject;
            _objectStorage.AddGameObject(resourceId, someObject, point, out gameObject);
            return gameObject;
        }

        private SpawnObjectType GetRandomSpawnObjectType(SpawnSettings spawnSettings)
        {

            // Same parallel-array scheme as the color draw, with index i pairing a spawn type with
            // its chance.
            var arrayOfSpawnObjectTypes = new SpawnObjectType[spawnSettings.GameObjectsChances.Keys.Count];
            spawnSettings.GameObjectsChances.Keys.CopyTo(arrayOfSpawnObjectTypes, 0);

            var arrayOfPropObjectTypesChances = new int[spawnSettings.GameObjectsChances.Values.Count];
            spawnSettings.GameObjectsChances.Values.CopyTo(arrayOfPropObjectTypesChances, 0);

            return _randomService.GetRandomFromArrayWithProbability(arrayOfSpawnObjectTypes, arrayOfPropObjectTypesChances);
        }
		
		#region Gems Ratio Control

        /// <summary>
        /// Keeps per-color counts in step with the grid: incrementally on add and remove, and from
        /// scratch on start or scroll. Objects whose color is not tracked are skipped. Every change
        /// recomputes all percentages, because the total changes for every color.
        /// </summary>
        private void CellSuperVisor_Changed(object sender, BaseGameObjectEventArgs e)
        {
            if (e.Info == "Add Game Object Event")
            {
                var gameObject = e.GemObjectSender;
				
                if (gameObject != null && _colorsRatio.ContainsKey(gameObject.Color))
                {
                    _colorsRatio[gameObject.Color].Amount += 1;

                    RefreshGemsRatio();
                }
            }
            if (e.Info == "Remove Game Object Event")
            {
                var gameObject = e.GemObjectSender;

                if (gameObject != null && _colorsRatio.ContainsKey(gameObject.Color))
                {
                    _colorsRatio[gameObject.Color].Amount -= 1;

                    RefreshGemsRatio();
                }
            }
            if (e.Info == "Game started event" || e.Info == "Game screen scroll completed event")
            {
                RecalcColorsRatio();
            }
        }

        private void RecalcColorsRatio()
        {
            ClearGemsRatio();

            // The grid size comes from the injected supervisor, while the cells are read from the
            // static CellSuperVisor.Instance container.
            for (int i = 0; i < _cellSuperVisor.GridDimension.DimX; i++)
            {
                for (int j = 0; j < _cellSuperVisor.GridDimension.DimY; j++)
                {
                    var cell = Assets.Scripts.CellSuperVisor.CellSuperVisor.Instance.Container[i, j];

                    if (_colorsRatio.ContainsKey(cell.Color))
                    {
                        _colorsRatio[cell.Color].Amount += 1;
                    }
                }
            }

            RefreshGemsRatio();
        }

        private void ClearGemsRatio()
        {
            foreach(var colorRatio in _colorsRatio)
            {
                colorRatio.Value.Clear();
            }
        }

        private void RefreshGemsRatio()
        {
            // Example: amounts red 3 and blue 9 give a total of 12 and ratios 25 and 75;
            // percentages are truncated, so 1 of 3 gives 33.
            int totalGemsAmount = 0;

            foreach (var colorRatio in _colorsRatio)
            {
                totalGemsAmount += colorRatio.Value.Amount;
            }

            foreach (var colorRatio in _colorsRatio)
            {
                colorRatio.Value.TotalAmount = totalGemsAmount;
                colorRatio.Value.RefreshRatio();
            }
        }

        #endregion
		
    }

    /// <summary>
    /// Class handles information about specific game objects.
    /// </summary>
    internal class GameObjectAppearingData
    {
        /// <summary>
        /// Maximum number of specific game objects, which basically on game scene.
        /// </summary>
        private int _maxSpecificItemsCount;
        /// <summary>
        /// Minimum number of specific game objects, which basically on game scene.
        /// </summary>
        private int _minSpecificItemsCount;
        /// <summary>
        /// Number of specific game objects, which basically on game scene now.
        /// </summary>
        private int _specificItemsOnScene;
        /// <summary>
        /// Target amount of specific game objects, which must be collected.
        /// </summary>
        private int _targetAmount;
        /// <summary>
        /// Number of collected game objects.
        /// </summary>
        private int _currentAmount;

        public GameObjectAppearingData(int minCount, 
                                       int maxCount,
                                       int specificItemsOnScene,
                                       int targetAmount,
                                       int currentAmount)
        {
            InitFields(minCount, maxCount, specificItemsOnScene, targetAmount, currentAmount);
        }

        private void InitFields(int minCount, 
                                int maxCount, 
                                int specificItemsOnScene,
                                int targetAmount,
                                int currentAmount)
        {
            _maxSpecificItemsCount = maxCount;
            _minSpecificItemsCount = minCount;
            _specificItemsOnScene = specificItemsOnScene;
            _targetAmount = targetAmount;
            _currentAmount = currentAmount;
        }

        /// <summary>
        /// Definate that target amount spawned.
        /// </summary>
        public bool TargetAmountCreated()
        {
            // True once the objects on scene cover what is still to be collected. Example: target
            // 2, one collected and one on scene give 1 >= 1, so no more are spawned until that one
            // leaves the scene.
            return _specificItemsOnScene >= (_targetAmount - _currentAmount);
        }

        /// <summary>
        /// Chance of specific object to appearing.
        /// </summary>
        /// <param name="specificItemProbability">General probability</param>
        public int GetCurrentProbabilityOfSpecificItem(int specificItemProbability)
        {
            // Example with min 1, max 3 and chance 20: 0 on scene gives 100, 1 or 2 on scene give
            // 20, and 3 or more give 0.
            if (IsNecessaryToCreate())
                return 100;
            if (IsPossibleToCreate())
                return specificItemProbability;
            return 0;
        }

        /// <summary>
        /// Definate that amount of objects on scene 
        /// less than minimum amount.
        /// </summary>
        public bool IsNecessaryToCreate()
        {
            return _specificItemsOnScene < _minSpecificItemsCount;
        }

        /// <summary>
        /// Definate that amount of objects on scene 
        /// between minimum and maximum amount.
        /// </summary>
        public bool IsPossibleToCreate()
        {
            return (_specificItemsOnScene >= _minSpecificItemsCount && 
                    _specificItemsOnScene < _maxSpecificItemsCount);
        }

        /// <summary>
        /// Max amount of specific items.
        /// </summary>
        public int MaxSpecificItemsCount
        {
            get { return _maxSpecificItemsCount; }
            set { _maxSpecificItemsCount = value; }
        }
        
        /// <summary>
        /// Min amount of specific items.
        /// </summary>
        public int MinSpecificItemsCount
        {
            get { return _minSpecificItemsCount; }
            set { _minSpecificItemsCount = value; }
        }

        /// <summary>
        /// Amount of specific items on game scene
        /// </summary>
        public int SpecificItemsOnScene
        {
            get { return _specificItemsOnScene; }
            set
            {
                // Negative values are dropped, which keeps the count at zero or above when
                // removals outnumber recorded creations.
                if (value >= 0)
                {
                    _specificItemsOnScene = value;
                }
            }
        }

        /// <summary>
        /// Target amount of specific items.
        /// </summary>
        public int TargetAmount
        {
            get { return _targetAmount; }
            set { _targetAmount = value; }
        }

        /// <summary>
        /// Current amount of collected specific items.
        /// </summary>
        public int CurrentAmount
        {
            get { return _currentAmount; }
            set { _currentAmount = value; }
        }
    }
	
	internal class ColorRatio
    {
        public ColorRatio()
        {
        }

        public int Amount { get; set; }
        public int TotalAmount { get; set; }
        public int Ratio { get; private set; }

        public void RefreshRatio()
        {
            // Integer percentage truncated toward zero; TotalAmount has to be set before the call,
            // as RefreshGemsRatio does.
            float flt = (100.0f * (float)Amount) / (float)TotalAmount;
            Ratio = (int)flt;
        }

        public void Clear()
        {
            Amount = 0;
            TotalAmount = 0;
            Ratio = 0;
        }
    }
}
