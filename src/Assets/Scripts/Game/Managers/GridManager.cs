/*
 * Builds and owns the per-level field subsystems for T: object storage, cell supervisor, object
 * tracker, splash screens and gameplay kernel. It also places the camera to fit the grid. The
 * constructor wires these in dependency order and links two events. When the tracker reports a
 * track start, input is frozen and the kernel processes the mouse-up. When the kernel reports that
 * the track or the play act has stopped, the cell supervisor unblocks the mouse. DestroyInstance
 * unhooks both handlers, destroys every subsystem and clears the static instance.
 */
using System;
using System.Linq;

using UnityEngine;

using Assets.Scripts.Interfaces;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Game;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.LevelTarget;

namespace Assets.Scripts.Game.Managers
{	
	public class GridManager<T> where T: BaseGameObject
	{

		private static GridManager<T> _instance;

		private readonly GridDimension _dimension;
		private IObjectStorage<T> _objectsStorage;
		private IObjectTracker<T> _objectTracker;
		private IInput _inputHandler;
		private LevelData _currentLevelData;
		private IGameKernel _kernel;
		private Scorer<BaseGameObject> _scorer;
		private ISplashScreen<T> _splashScreenManager;

		private readonly Assets.Scripts.CellSuperVisor.ICellSuperVisor _cellSuperVisor;  // links container which support all restrictions on adding or swaping objects to cells

		/// <summary>
		/// Written by SetCameraPosition during construction. Both branches store a grid extent in
		/// pixels plus one unit's worth of pixels.
		/// </summary>
		private float _maxGameFieldWidthInPixel;

		private GridManager(int dimX, int dimY, LevelData currentLevelData)
		{
			_dimension = new GridDimension(dimX, dimY);
			_scorer = Scorer<BaseGameObject>.Instance;

			// Storage is created first because the cell supervisor, splash screens and kernel are
			// all built on it.
			ObjectsStorage<T>.InitInstance(this._dimension);			
			_objectsStorage = ObjectsStorage<T>.Instance;

		    _cellSuperVisor = CellSuperVisor.CellSuperVisor.InitInstance((IObjectStorage<BaseGameObject>)_objectsStorage, currentLevelData);

			_objectTracker = (IObjectTracker<T>)ObjectTracker.Instance;
			_objectTracker.Initialize(this._dimension);

			_inputHandler = InputHandler.Instance;

			_objectTracker.Changed += this.StartGamePlayActMouseUpCallBack;

            // The boosts worker is told when the tracker selects the first object of a track.
            var workerBoosts = _cellSuperVisor.GetWorkerByType<Game.GameplayWorkers.WorkerBoosts>() as Game.GameplayWorkers.WorkerBoosts;
            _objectTracker.FirstObjectSelected += workerBoosts.OnFirstGridObjectSelect;

			_currentLevelData = currentLevelData;
			_splashScreenManager = (ISplashScreen<T>)SplashScreenManager.InitInstance((IObjectStorage<BaseGameObject>)_objectsStorage, _cellSuperVisor, _dimension);
			// The kernel receives every subsystem built above, so it is created last among them.
			_kernel = Kernel.Kernel.InitInstance(_objectsStorage, _objectTracker, this._scorer, this._splashScreenManager, _cellSuperVisor, this._dimension, _currentLevelData);


			_kernel.Changed += this.UnblockInputHandler;

			// Reads Camera.main and Screen, so the resulting camera placement and size depend on
			// the device screen.
			this.SetCameraPosition(_currentLevelData);
			this.InitArrowIcons(_currentLevelData);

			// Runs last, after the cell supervisor has been initialized.
			Achievements.AchievementsManager.Instance.SubscribeAllAchievementsToCellSupervisorChanged();
		}

		private GridManager(GridDimension gridDimension, LevelData currentLevelData)
			: this(gridDimension.DimX, gridDimension.DimY, currentLevelData)
		{}

		/// <summary>
		/// Unlike GameManager, returns null instead of throwing before InitInstance.
		/// </summary>
		public static GridManager<T> Instance
		{
			get
			{
				return _instance;
			}
		}

		public GridDimension Dimension
		{
			get { return _dimension; }
		}

		internal IGameKernel KernelInstance
		{
			get { return _kernel; }
		}

		public IObjectStorage<T> StorageInstance
		{
			get { return _objectsStorage; }
		}

		/// <summary>
		/// Arguments are used only when no instance exists; otherwise the existing grid is returned
		/// unchanged.
		/// </summary>
		public static GridManager<T> InitInstance(int dimX, int dimY, LevelData currentLevelData)
		{
			if (_instance == null)
			{
				_instance = new GridManager<T>(dimX, dimY, currentLevelData);
			}
			return _instance;
		}

		public static GridManager<T> InitInstance(GridDimension gridDimension, LevelData currentLevelData)
		{
			return InitInstance(gridDimension.DimX, gridDimension.DimY, currentLevelData);
		}

		#region events callbacks

		private void StartGamePlayActMouseUpCallBack(object sender, BaseGameObjectEventArgs e)
		{
			// Matches on the event's Info text; any other tracker event is ignored here.
			if (e.Info == "Track Start Work Event")
			{
				_inputHandler.IsFreezeInput = true;
				_kernel.ManageMouseUpEvent();
			}
		}

		private void UnblockInputHandler(object sender, EventArgsSimple e)
		{
			// Unblocking goes through the cell supervisor, not through the input handler frozen in
			// StartGamePlayActMouseUpCallBack.
			if (e.Info == "Track Stop Work Event"  || e.Info == "Stop Game Play Act")
			{
				_cellSuperVisor.UnBlockMouse();
			}
		}

		#endregion

		/// <summary>
		/// After this, kernel stop events no longer unblock the mouse. Removing the handler again
		/// in DestroyInstance has no effect, since removing an absent delegate is a no-op.
		/// </summary>
		public void UnsubscribeUnblockInput()
		{
			_kernel.Changed -= this.UnblockInputHandler;
		}

		/// <summary>
		/// Handlers are removed before the subsystems are destroyed. Then every field and the
		/// static instance are nulled, so InitInstance builds a new set.
		/// </summary>
		public void DestroyInstance()
		{
			_objectTracker.Changed -= this.StartGamePlayActMouseUpCallBack;
			_kernel.Changed -= this.UnblockInputHandler;


			this._objectsStorage.DestroyInstance();
			_objectTracker.DestroyInstance();
			_kernel.DestroyInstance();
			this._splashScreenManager.DestroyInstance();			
			this._inputHandler.DestroyInstance();
		    

		    _cellSuperVisor.DestroyInstance();

			_objectsStorage = null;
			_objectTracker = null;
			_kernel = null;
			_splashScreenManager = null;
			_inputHandler = null;
			_instance = null;
		}

		private void InitArrowIcons(LevelData data)
		{
			if (ArrowIconsAvailable(data))
			{
				ArrowIconsController arrowIconsController = GameObject.FindObjectOfType<ArrowIconsController>();
				arrowIconsController.Initialize(this._currentLevelData);
			}
		}

		/// <summary>
		/// Shifts the camera so the grid sits between the top UI, arrows and bottom UI/ad bars,
		/// then resizes it. Offsets use the camera size before resizing. Grids up to 6x8 get a
		/// fixed zoom; larger ones are fitted by width or height.
		/// </summary>
		private void SetCameraPosition(LevelData data)
		{

			int SIZE_CELL_IN_UNITS = 3;
			const int MAX_SCALED_WIDTH_OF_LEVEL = 6;
			const int MAX_SCALED_HEIGHT_OF_LEVEL = 8;


			// Pixels per world unit. For example, Screen.height 960 with orthographicSize 16 gives
			// 960/32 = 30.
			float totalScale = Screen.height / (Camera.main.orthographicSize * 2); // space camera units in pixels
			// Each cell is 3 units, so a 6x8 grid at 30 px/unit spans 540 by 720 pixels.
			float gridFieldSize = data.ColsCount * SIZE_CELL_IN_UNITS * totalScale;
			float gridFieldHeight = data.VRows * SIZE_CELL_IN_UNITS * totalScale;

			float sizeBottomUIInPoints = 120;
            const float widthAssetInPixelFromPhotoshopForScaling = 480;
			// UI heights are given for a 480-pixel-wide layout and scaled by screen width. At 480
			// pixels the factor is 1, giving a bottom UI of 120 and a top UI of 75.
			float bottomUiScale = (float)Screen.width / widthAssetInPixelFromPhotoshopForScaling;
			float bottomUISize = sizeBottomUIInPoints * bottomUiScale;

            float sizeBottomAdInPoints = 0.0f;
			if (BannerAdsAvailable())
			{
                sizeBottomAdInPoints = 75;
			}			
            float bottomAdSize = sizeBottomAdInPoints * bottomUiScale;

			const float sizeTopUIInPoints = 75;
			float TopUISize = sizeTopUIInPoints * bottomUiScale;

			float arrowsSize = 0.0f;
			if (ArrowIconsAvailable(data))
			{
				const float sizeArrowIconsPositionArea = 25;
				// Unlike the bars, the arrow area is a fixed 25 pixels and is not scaled by screen
				// width.
				arrowsSize = sizeArrowIconsPositionArea;
			}

			// Pixels left after the grid and all bars: 960 - (720 + 120 + 75) = 45 with no ads or
			// arrows. Half of it is added above the grid.
			float residue = Screen.height - (gridFieldHeight + bottomUISize + TopUISize + arrowsSize + bottomAdSize);
			float totalOffset = TopUISize + arrowsSize + bottomAdSize + (residue/2);
			// Horizontal shift relative to a 9-column layout: 6 columns give (9 - 6) * 3 / 2 = 4.5
			// units. offsetY turns 75 + 22.5 = 97.5 pixels into 97.5 / 30 = 3.25 units.
			float offsetX =  (float)(9 - data.ColsCount) * SIZE_CELL_IN_UNITS / 2;
			float offsetY = totalOffset/totalScale;


			// центрирование grid по высоте

			var localPos = Camera.main.transform.localPosition;

			localPos.x -= offsetX;
			localPos.y -= offsetY;

			Camera.main.transform.localPosition = localPos;


			//******** меняем размер камеры ***************
			if (data.ColsCount <= MAX_SCALED_WIDTH_OF_LEVEL && data.VRows <= MAX_SCALED_HEIGHT_OF_LEVEL)
			{
				// для grid с бонусами по высоте и ширине (6 на 8), который попадает по ширине и высоте в размер экрана
		
				float gridFieldWidthScaled2 = MAX_SCALED_WIDTH_OF_LEVEL * SIZE_CELL_IN_UNITS * totalScale + totalScale;

				// необходимые условия вписывания конкретного гридфилда по размеру , но для максимально ВОЗМОЖНОГО гридфилда
				float gridFieldHeightScaled2 = MAX_SCALED_HEIGHT_OF_LEVEL * SIZE_CELL_IN_UNITS * totalScale + totalScale;
				// Any grid up to 6x8 is fitted as if it were the full 6x8 field plus one unit, so
				// all such levels share one zoom.
				_maxGameFieldWidthInPixel = gridFieldHeightScaled2;

				float scaledUIWithBottomAndTopHeight = Screen.height - (bottomUISize + TopUISize + arrowsSize + bottomAdSize);

				// Example: 570/480 = 1.1875 on width and 750/765 ≈ 0.98 on height. The larger
				// factor wins, so a size of 16 becomes 19.
				float scaleFactorNecessaryOnWidth = gridFieldWidthScaled2/Screen.width ;
				float scaleFactorNecessaryOnHeight = gridFieldHeightScaled2/scaledUIWithBottomAndTopHeight;

				float maxScaleFactor = Math.Max(scaleFactorNecessaryOnWidth, scaleFactorNecessaryOnHeight);
				// масштабируем размер камеры на необходимый коэффициент
				float scaledCameraSize = Camera.main.orthographicSize * maxScaleFactor;
				// устанавливаем размер камеры, который в котором поле 6 на 8, вписывается на весь экран, с соотношением сторон игрового поля
				Camera.main.orthographicSize = scaledCameraSize;
			}
			else
			{
				// для grid с бонусами и без, который не попадает по ширине и высоте в размер экрана
				//увеличение масштаба для данного уровня (обрезанный сверху и снизу поиграть)
				float scaleNecessaryValue = float.MinValue;
				// For larger grids, compare the pixel shortfall on width with the vertical
				// residue; the smaller value picks the axis to fit. For 9x10 on 480x960 at 30
				// px/unit, width gives 480 - 810 = -330 and residue gives -135. Width wins: scale
				// = 480/27 ≈ 17.78 px/unit, and orthographicSize = 960 / (2 * 17.78) = 27.
				float necessaryGridWith = Screen.width - gridFieldSize;
				float necessaryGridHeight = residue;
				if (necessaryGridWith <= necessaryGridHeight)
				{
					int columnsCount = data.ColsCount;
					int columnsCountInUnits = columnsCount * SIZE_CELL_IN_UNITS;
					scaleNecessaryValue = ((float) Screen.width) / columnsCountInUnits;
				}
				else
				{
					int rowsCount = data.VRows;
					int rowsCountInUnits = rowsCount * SIZE_CELL_IN_UNITS;
					// Height fitting uses 98% of the pixels that the grid and the residue together
					// had.
					float necessaryResizedScaleForHeight = (residue + gridFieldHeight)*0.98f;
					scaleNecessaryValue = necessaryResizedScaleForHeight / rowsCountInUnits;
				}
				float gridFieldWidthScaled2 = data.VRows * SIZE_CELL_IN_UNITS * scaleNecessaryValue + scaleNecessaryValue;

				_maxGameFieldWidthInPixel = gridFieldWidthScaled2;
				// высота камеры (в секторах), при ее указании внутри игрового поля вписывается по ширине
				var cameraOrthographicSize = Screen.height / (2*scaleNecessaryValue);

				// точное соотношение сторон
				Camera.main.orthographicSize = cameraOrthographicSize;
			}
			
			
		}

		/// <summary>
		/// Arrows appear only when the level hatches dragonling eggs and shows fewer rows than it
		/// has, for example VRows 8 of 12 rows.
		/// </summary>
		private bool ArrowIconsAvailable(LevelData data)
		{
			if (data.LevelType == LevelTargetEnum.HatchDragonlingEggs && data.VRows < data.RowsCount)
			{
				return true;
			}
			return false;
		}

        private bool BannerAdsAvailable()
        {
            // A no-ads purchase for either all ads or banners removes the banner space; otherwise
            // the platform decides by level.
            if (PlatformServices.PlatformServices.Instance.GetNoAds(PlatformServices.AdType.All) || PlatformServices.PlatformServices.Instance.GetNoAds(PlatformServices.AdType.Banner))
            {
                return false;
            }

            if (!PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel())
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Set once, by SetCameraPosition in the constructor.
		/// </summary>
		public float GetMaxGameFieldWidth()
		{
			return _maxGameFieldWidthInPixel;
		}
	}
}
