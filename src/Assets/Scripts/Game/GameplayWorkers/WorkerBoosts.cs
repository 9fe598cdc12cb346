/*
 * Applies player-chosen boosts to the game board. The boosts panel reports each select or deselect
 * through OnBoostPanelStateChanged, which stores the chosen type. Freeze and Rain take effect at
 * once in CheckInstantBoost. Other types wait for OnFirstGridObjectSelect, which checks the tapped
 * object and then either replaces it with a power-up or passes it to the dragon, dragonling or
 * prison worker. Each applied boost tells the panel it was spent and raises BoostsUsed.
 */
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerBoosts : BaseWorker
	{
		/// <summary>
		/// Turn count passed to every volcano's Freeze call when the Freeze boost is applied.
		/// </summary>
		private const int VolcanoFreezeTurns = 10;

		/// <summary>
		/// Raised once for each applied boost, in CreatePowerUp, FeedDragonling, OpenPrison,
		/// ClearDragon and the instant path of CheckInstantBoost.
		/// </summary>
		public int BoostsUsed { get; private set; }

		/// <summary>
		/// Set together with _selectedBoostType only in OnBoostPanelStateChanged;
		/// OnFirstGridObjectSelect ignores taps unless this is true.
		/// </summary>
		private bool _anyBoostSelected;
		private BoostType _selectedBoostType = BoostType.Unknown;

		private GameBoostsPanel _gameBoostsPanel;

		private WorkerDragons _workerDragons;
		private WorkerDragonlings _workerDragonlings;
		private WorkerPrison _workerPrison;
		private WorkerRoaster _workerRoaster;

		public WorkerBoosts(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
			_gameBoostsPanel = Object.FindObjectOfType<GameBoostsPanel>();

			// When no panel is in the scene, the selection handler is not subscribed here.
			if (_gameBoostsPanel != null)
			{
				_gameBoostsPanel.OnChangeState += OnBoostPanelStateChanged;
			}

			// Sibling workers are looked up once, at construction, and reused by FeedDragonling,
			// OpenPrison, ClearDragon and ApplyRainBoost.
			_workerDragons = CellSuperVisor.GetWorkerByType<WorkerDragons>() as WorkerDragons;
			_workerDragonlings = CellSuperVisor.GetWorkerByType<WorkerDragonlings>() as WorkerDragonlings;
			_workerPrison = CellSuperVisor.GetWorkerByType<WorkerPrison>() as WorkerPrison;
			_workerRoaster = CellSuperVisor.GetWorkerByType<WorkerRoaster>() as WorkerRoaster;

			CellSuperVisor.Changed += OnStopObjectsMovement;
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
		}

		protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{

		}

		/// <summary>
		/// Bomb, Arrow and Prism convert only gems or power-ups that are not already that same
		/// power-up, so a tap on a PowerUpArrow with Arrow selected does nothing and the boost
		/// stays selected. The panel's OnBoostExpendedActions is called only after a boost is
		/// actually applied.
		/// </summary>
		public void OnFirstGridObjectSelect(object sender, BaseGameObjectEventArgs e)
		{
			if (_anyBoostSelected)
			{
				var boostObject = e.GemObjectSender;
				ObjectTypeEnum objectType = boostObject.ObjectType;
				ObjectGroupEnum objectGroup = boostObject.ObjectGroup;

				if (_selectedBoostType == BoostType.Bomb)
				{
					if (objectType != ObjectTypeEnum.PowerUpBomb &&
						(objectGroup == ObjectGroupEnum.Gem || objectGroup == ObjectGroupEnum.PowerUps))
					{
						CreatePowerUp(boostObject.Coordinates, ObjectTypeEnum.PowerUpBomb);
						_gameBoostsPanel.OnBoostExpendedActions();
					}
				}
				else if (_selectedBoostType == BoostType.Arrow)
				{
					if (objectType != ObjectTypeEnum.PowerUpArrow &&
						(objectGroup == ObjectGroupEnum.Gem || objectGroup == ObjectGroupEnum.PowerUps))
					{
						CreatePowerUp(boostObject.Coordinates, ObjectTypeEnum.PowerUpArrow);
						_gameBoostsPanel.OnBoostExpendedActions();
					}
				}
				else if (_selectedBoostType == BoostType.Prism)
				{
					if (objectType != ObjectTypeEnum.PowerUpPrism &&
						(objectGroup == ObjectGroupEnum.Gem || objectGroup == ObjectGroupEnum.PowerUps))
					{
						CreatePowerUp(boostObject.Coordinates, ObjectTypeEnum.PowerUpPrism);
						_gameBoostsPanel.OnBoostExpendedActions();
					}
				}
				else if (_selectedBoostType == BoostType.FeedDragonling)
				{
					if (objectType == ObjectTypeEnum.Dragonling)
					{
						FeedDragonling(boostObject);
						_gameBoostsPanel.OnBoostExpendedActions();
					}
				}
				else if (_selectedBoostType == BoostType.OpenPrison)
				{
					if (objectType == ObjectTypeEnum.PrisonDoor)
					{
						OpenPrison(boostObject);
						_gameBoostsPanel.OnBoostExpendedActions();
					}
				}
				else if (_selectedBoostType == BoostType.ClearDragon)
				{
					if (objectType == ObjectTypeEnum.Dragon)
					{
						ClearDragon(boostObject);
						_gameBoostsPanel.OnBoostExpendedActions();
					}

					// With ClearDragon selected, a Boss tap spends nothing and opens the boss info
					// popup instead; the check on the top popup keeps a second copy from stacking.
					if (objectType == ObjectTypeEnum.Boss)
					{
						if (UIManager.Instance.GetTopPopup() != null && UIManager.Instance.GetTopPopup().Type == UIElementType.PopupBostInfo)
						{
							return;
						}

						UIManager.Instance.CreateNewUIElement<PopupBostInfo>(UIElementType.PopupBostInfo, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Adds dMoves, which may be negative, to the level's move count and then refreshes the HUD
		/// with the new total.
		/// </summary>
		private void ForceMovesUpdate(int dMoves)
		{
			CellSuperVisor.LevelTarget.Moves += dMoves;
			UpdateMovesView(CellSuperVisor.LevelTarget.Moves);
		}

		/// <summary>
		/// Keeps the target cell's colour for the new power-up; an Undefined colour is replaced by
		/// a random one from the data provider. The old object is destroyed before the power-up is
		/// added at the same point, and the mouse is blocked for the whole swap.
		/// </summary>
		private void CreatePowerUp(Point point, ObjectTypeEnum type)
		{
			ObjectTracker.Instance.Clear();
			BlockMouse();
			InputHandler.Reset();

			var cell = CellSuperVisor.Container[point.X, point.Y];
			var color = cell.Color;

			if (color == ColorEnum.Undefined)
			{
				color = CellSuperVisor.DataProvider.GetRandomColorInArray_DP();
			}

			cell.DestroyGamePlayObject();
			BaseGameObject powerup;
			CellSuperVisor.ObjectStorage.AddGameObject(new ResourceIdentifier(type, color), point, out powerup, true);

			UnBlockMouse();

			BoostsUsed++;
		}

		private void UpdateMovesView(int moves)
		{
			CellSuperVisor.LevelTarget.HudController.UpdateMoves(moves);
		}

		/// <summary>
		/// Sets the remaining food to 1 before handing the object to the dragonling worker, then
		/// raises the supervisor's change notification.
		/// </summary>
		private void FeedDragonling(BaseGameObject obj)
		{
			ObjectTracker.Instance.Clear();
			BlockMouse();
			InputHandler.Reset();

			var dragonling = obj.GetComponent<Dragonling>();
			dragonling.FoodLeft = 1;
			_workerDragonlings.Process(obj);

			CellSuperVisor.OnChanged("Game boost applyed", Point.Default, null);

			BoostsUsed++;
		}

		/// <summary>
		/// Passes the door's full GemsLeft as the amount, so the prison worker receives all of its
		/// remaining count in a single call.
		/// </summary>
		private void OpenPrison(BaseGameObject obj)
		{
			ObjectTracker.Instance.Clear();
			BlockMouse();
			InputHandler.Reset();

			var prison = obj.GetComponent<PrisonDoor>();
			_workerPrison.Process(obj, prison.GemsLeft);

			CellSuperVisor.OnChanged("Game boost applyed", Point.Default, null);

			BoostsUsed++;
		}

		/// <summary>
		/// Like OpenPrison, but it passes the dragon's whole GemsLeft to the dragon worker and also
		/// refreshes the level's damage display.
		/// </summary>
		private void ClearDragon(BaseGameObject obj)
		{
			ObjectTracker.Instance.Clear();
			BlockMouse();
			InputHandler.Reset();

			var dragon = obj.GetComponent<Dragon>();
			_workerDragons.Process(obj, dragon.GemsLeft);

			CellSuperVisor.LevelTarget.UpdateDamage();
			CellSuperVisor.OnChanged("Game boost applyed", Point.Default, null);

			BoostsUsed++;
		}

		/// <summary>
		/// The IsClosedUpdate flag is paired with the mouse state: true when unblocking, false when
		/// blocking.
		/// </summary>
		private void UnBlockMouse()
		{
			CellSuperVisor.IsClosedUpdate = true;
			CellSuperVisor.UnBlockMouse();
		}

		private void BlockMouse()
		{
			CellSuperVisor.IsClosedUpdate = false;
			CellSuperVisor.BlockMouse();
		}

		/// <summary>
		/// Called by the panel for both selection and deselection; only a selection tries an
		/// instant boost.
		/// </summary>
		public void OnBoostPanelStateChanged(bool isSelected, BoostType type)
		{
			_anyBoostSelected = isSelected;
			_selectedBoostType = type;

			if (_anyBoostSelected)
			{
				DebugLogger.Log("Select boost : " + _selectedBoostType.ToString());
			}
			else
			{
				DebugLogger.Log("Unselect boost");
			}

			if (_anyBoostSelected)
			{
				CheckInstantBoost();
			}
		}

		/// <summary>
		/// Acts only while no worker is active or in work; types other than Freeze and Rain return
		/// early and stay selected until a tap. If workers are busy, or the boost finds nothing to
		/// affect, the item is deselected and not spent. For example, Rain with no Fire on the
		/// board returns false and leads to DeselectItem.
		/// </summary>
		private void CheckInstantBoost()
		{
			bool apply = false;

			if (CellSuperVisor.IsWorkersActive() == false && CellSuperVisor.IsWorkersInWork() == false)
			{
				switch (_selectedBoostType)
				{
					case BoostType.Freeze:
						apply = ApplyFreezeBoost();
						break;

					case BoostType.Rain:
						apply = ApplyRainBoost();
						break;

					default:
						return;
				}
			}

			if (apply)
			{
				_gameBoostsPanel.OnBoostExpendedActions();

				BoostsUsed++;
				ObjectTracker.Instance.Clear();
				BlockMouse();
				InputHandler.Reset();
				CellSuperVisor.OnChanged("Game boost applyed", Point.Default, null);
			}
			else
			{
				_gameBoostsPanel.DeselectItem();
			}
		}

		private bool ApplyFreezeBoost()
		{
			var gameObjects = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.Volcano);

			if (gameObjects.Count == 0)
			{
				return false;
			}

			// The compound `|=` still calls Freeze on every volcano after one returns true, and
			// the method reports success when at least one volcano froze.
			bool anyApply = false;

			foreach (var baseObject in gameObjects)
			{
				Volcano volcano = baseObject as Volcano;

				anyApply |= volcano.Freeze(VolcanoFreezeTurns);
			}

			return anyApply;
		}

		private bool ApplyRainBoost()
		{
			var gameObjects = _GamePlayHelper.GetGameObjectsByType(ObjectTypeEnum.Fire);

			if (gameObjects.Count == 0)
			{
				return false;
			}

			// The roaster's state is reset before the fires are processed; the method returns true
			// whenever at least one Fire exists.
			_workerRoaster.SetDefaultState();

			foreach (var baseObject in gameObjects)
			{
				Fire fire = baseObject as Fire;

				_workerRoaster.Process(fire);
			}

			return true;
		}
	}

}
