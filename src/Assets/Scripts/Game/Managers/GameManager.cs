/*
 * Holds the state of one level in play, with one instance per closed generic type T. InitInstance
 * builds it once: it loads the level data, creates the grid through GridManager<T>, sets the
 * background texture and aligns the particles camera. Instance throws until then. StartToPlay
 * begins the level, and the static Pause freezes or resumes time, input and move effects.
 * DestroyInstance tears the subsystems down and clears the instance, so the next InitInstance
 * builds a new one.
 */
using System;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.Managers
{
	public class GameManager<T> where T : BaseGameObject
	{
		private readonly PoolManager _poolManager;
		private readonly InputHandler _inputHandler;
		private readonly GridDimension _gridDimension;

		/// <summary>
		/// Static in a generic class, so GameManager&lt;A&gt; and GameManager&lt;B&gt; keep
		/// separate instances.
		/// </summary>
		private static GameManager<T> _instance;

		private LevelData _currentLevelData;
		private readonly GridManager<T> _gridManager;
		private readonly LevelManager _levelManager;
		/// <summary>
		/// Static so the static Pause path can toggle it; DestroyInstance does not clear it.
		/// </summary>
		private static GameObject _particlesCamera;

		private GameManager(int levelNumber, bool isDailyEventLevel)
		{
			_currentLevelData = LevelLoader.LoadLevel(levelNumber);
			_currentLevelData.IsDailyEventLevel = isDailyEventLevel;
			_gridDimension = new GridDimension(this._currentLevelData.PlayDimension.DimX, this._currentLevelData.PlayDimension.DimY);

			this._poolManager = PoolManager.Instance;
			this._inputHandler = InputHandler.Instance;

			// GridManager's constructor moves and resizes the main camera, so this must run before
			// InitParticlesCamera copies that camera.
			GridManager<T>.InitInstance(this._gridDimension, this._currentLevelData);
			this._gridManager = GridManager<T>.Instance;
			this._levelManager = new LevelManager();

			InitBackground(_currentLevelData.LocationType);
			InitParticlesCamera();
		}

		public static GameManager<T> Instance
		{
			get
			{
				if (_instance == null)
				{
					throw new Exception("At first it requires to init GameManager by InitInstance static method.");
				}
				return _instance;
			}
		}

		public GridDimension GridDim
		{
			get { return this._gridDimension; }
		}

		public LevelData CurrentLevelData
		{
			get { return _currentLevelData; }
		}

		public PoolManager PoolManagerInstance
		{
			get { return this._poolManager; }
		}

		public InputHandler InputHandlerInstance
		{
			get { return this._inputHandler; }
		}

		public GridManager<T> GridManagerInstance
		{
			get { return this._gridManager; }
		}

		public LevelManager LevelManagerInstance
		{
			get
			{
				return _levelManager;
			}
		}

		public DateTime LevelStartTime { get; private set; }


		/// <summary>
		/// Arguments are used only on the first call. While an instance exists they are ignored and
		/// the existing one is returned, so DestroyInstance must come first to load another level.
		/// </summary>
		public static GameManager<T> InitInstance(int levelNumber, bool isDailyEventLevel)
		{
			if (_instance == null)
			{
				_instance = new GameManager<T>(levelNumber, isDailyEventLevel);
			}
			return _instance;
		}

		/// <summary>
		/// Works with no instance as well: the loop over grid objects is skipped, but time scale,
		/// input freeze and the particles camera are still set.
		/// </summary>
		public static void Pause(bool paused)
		{
			if (paused)
			{
				StopGame();
			}
			else
			{
				ActivateGame();
			}
			DebugLogger.Log("GameManager pause: " + paused);
		}

		private static void StopGame()
		{
			if (GameManager<T>._instance != null)
			{
				foreach (var obj in _instance.GridManagerInstance.StorageInstance.ObjectsStorageList)
				{
					if (obj.MoveEffectsInstance != null)
					{
						obj.MoveEffectsInstance.StartPossibleObjectState(false);
					}


				}
			}
			// A time scale of 0 halts scaled-time movement and scaled WaitForSeconds, including
			// HintManager's hint delay.
			Time.timeScale = 0f;
			InputHandler.Instance.IsFreezeInput = true;
			SetParticlesCameraEnable(false);
		}

		private static void ActivateGame()
		{
			if (GameManager<T>._instance != null)
			{
				foreach (var obj in _instance.GridManagerInstance.StorageInstance.ObjectsStorageList)
				{
					if (obj.MoveEffectsInstance != null)
					{
						obj.MoveEffectsInstance.StopPossibleObjectState();
					}
				}
			}
			Time.timeScale = 1f;
			InputHandler.Instance.IsFreezeInput = false;
			SetParticlesCameraEnable(true);
		}

		private static void SetParticlesCameraEnable(bool value)
		{
			if (_particlesCamera != null)
			{
				_particlesCamera.SetActive(value);
			}
		}

		private void SetSceneGUI()
		{}

		private void InitBackground(WorldLocationType location)
		{
			// bg
			UITexture backgroundTexture = GameObject.FindGameObjectWithTag("BackgroundTexture").GetComponent<UITexture>();
			if (backgroundTexture != null)
			{
				var t = AssetBundleLoader.Instance.LoadFromBundle<Texture>(Strings.GetGameBackgroundTextureNames(location));
				if (t != null)
				{
					backgroundTexture.mainTexture = t;
				}
			}
		}

		private void InitParticlesCamera()
		{
			GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			_particlesCamera = GameObject.FindGameObjectWithTag("ParticlesCamera");
			// Copies position, scale and orthographic size so particles render in the same space
			// as the grid.
			_particlesCamera.transform.position = mainCamera.transform.position;
			_particlesCamera.transform.localScale = mainCamera.transform.localScale;
			_particlesCamera.GetComponent<Camera>().orthographicSize = mainCamera.GetComponent<Camera>().orthographicSize;
		}


		public void StartToPlay()
		{
			Pause(false);
			// Each start of play spends one energy and counts one attempt before the grid is
			// filled.
			UserStorage.Instance.ModifyEnergy(-1);
			ACSController.Instance.IncreaseLevelAttempts(_currentLevelData);
			_gridManager.KernelInstance.FillGridByObjects(_currentLevelData);

			// Local clock time when play began.
			LevelStartTime = DateTime.Now;
			PlatformServices.PlatformServices.Instance.LogLevelStart(_currentLevelData);
		}

		/// <summary>
		/// Tears down the hint manager, pool, input handler and grid in that order, and clears
		/// _instance last.
		/// </summary>
		public void DestroyInstance()
		{
			_currentLevelData = null;

			HintManager.Instance.DestroyInstance();
			this._poolManager.DestroyInstance();
			this._inputHandler.DestroyInstance();
			this._gridManager.DestroyInstance();
			_instance = null;
		}
	}
}
