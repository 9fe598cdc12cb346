/*
 * Checks the settled board for a possible match, reshuffles colours until one exists or declares
 * the level lost, and shows a hint for the largest same-coloured group. One of four board events
 * arms the check and blocks input; the next update callback runs it once no worker or object is
 * busy, then reopens input and raises a reshuffle event if colours changed. Hints are found by
 * flood-filling same-coloured tracked cells into groups, and they are shown after each check
 * outside tutorials and once when a tutorial completes. The two subscriptions made in the
 * constructor are removed in StopActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.IRandomServiceImplementations;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Tutorials;

namespace Assets.Scripts.Game.GameplayWorkers
{
	internal class WorkerMatchChecker : BaseWorker
	{
        private IObjectStorage<BaseGameObject> _objectsStorage;
	    /// <summary>
	    /// Set by OnStopObjectsMovement and cleared by UpdateChangedCallBack once the check
	    /// actually runs, so one board event gives exactly one check.
	    /// </summary>
	    private bool _checkAvailableMoves;

		//Hints
		private List<Cell> _viewElement;
		/// <summary>
		/// The group being built by the current flood fill; MathHint replaces it after each
		/// starting cell.
		/// </summary>
		private List<Cell> _currentQuery;

		private ICellSuperVisor _cellSuperVisor;

        public WorkerMatchChecker(ICellSuperVisor cellSuperVisor)
			: base(cellSuperVisor)
		{
		    _objectsStorage = cellSuperVisor.ObjectStorage;

		    _cellSuperVisor = cellSuperVisor;

            CellSuperVisor.Changed += OnStopObjectsMovement;
		    TutorialManager.Instance.TutorialCompleted += TutorialComplete;
		}

		private void OnStopObjectsMovement(object sender, BaseGameObjectEventArgs e)
		{
		    // Only these four event infos arm the check; any other Changed event is ignored here.
		    if (e.Info == "Track Stop Work Event" ||
                e.Info == "Stop Game Play Act" ||
                e.Info == "Game started event" ||
                e.Info == "Game screen scroll completed event")
		    {

		        _checkAvailableMoves = true;

                IsInWork = true;
				// Update callbacks are reopened so UpdateChangedCallBack can run the pending
				// check, and the mouse stays blocked until that check has finished.
				CellSuperVisor.IsClosedUpdate = false;
				CellSuperVisor.BlockMouse();
            }
		}

	    private void TutorialComplete(object sender, EventArgs eventArgs)
	    {
			HintManager.Instance.SetHintAnimation(MathHint());
        }

        /// <summary>
		/// Update event procedure
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Arguments</param>
		protected override void UpdateChangedCallBack(object sender, EventArgs e)
		{
            // Returning here leaves _checkAvailableMoves set, so the check is retried on every
            // later update until the board is idle.
            if (_checkAvailableMoves)
            {

                if (IsWorkersActive() || IsWorkersInWork() || CellSuperVisor.IsActiveObjects)
                {
                    return;
                }

                _checkAvailableMoves = false;
                IsInWork = false;
                bool needReregister = false;
                List<BaseGameObject> objectsForSort;
                // Each pass recolours around one random candidate and then re-tests the whole
                // board, repeating until a match exists or no candidate is left.
                while (!IsMatchAvailable(out objectsForSort))
                {
                    // No gem or power-up has two or more tracked recolourable neighbours, so no
                    // reshuffle can make a match and the level is lost with input still blocked.
                    if (objectsForSort.Count == 0)
                    {
						// Update callbacks are closed and the mouse is never unblocked on this
						// path, so the lose popup is the only way on.
						CellSuperVisor.IsClosedUpdate = true;
						CellSuperVisor.ShowPopupLose();

                        return;
                    }
                    else
                    {
                        DebugLogger.Log("No available matches");
                    }

                    SortGameObjects(objectsForSort);
                    needReregister = true;
                }

				// Update callbacks are closed again now that the check has finished, and input is
				// given back to the player.
				CellSuperVisor.IsClosedUpdate = true;
				CellSuperVisor.UnBlockMouse();

                if (needReregister)
                {
					// Raised only after at least one recolour, so other listeners can re-read the
					// changed board.
					CellSuperVisor.OnChanged("Game objects reshuffle completed event", Point.Default);
                }

				// During a tutorial the hint is skipped; TutorialComplete sets it once the
				// tutorial ends.
				if (!TutorialManager.Instance.IsShow)
				{
					HintManager.Instance.SetHintAnimation(MathHint());
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one tracked object can match. Otherwise it fills objectsForSort
        /// with the gems and non-prism power-ups that have at least two tracked gem or non-prism
        /// power-up neighbours, which are the only centres a recolour can turn into a match.
        /// </summary>
        private bool IsMatchAvailable(out List<BaseGameObject> objectsForSort)
        {
            List<BaseGameObject> trackedObjects = new List<BaseGameObject>();
            Cell[,] container = CellSuperVisor.Container;
            for (int i = 0; i < _GridDimension.DimX; i++)
			{
                for (int j = 0; j < _GridDimension.DimY; j++)
                {
                    BaseGameObject currentObject = container[i, j].GamePlayObject;

                    if (currentObject != null && currentObject.IsTracked)
                    {
                        trackedObjects.Add(currentObject);
				    }
				}
			}

            objectsForSort = new List<BaseGameObject>();
            foreach (BaseGameObject objectToCheck in trackedObjects)
            {
                BaseGameObject gameObject = objectToCheck;

                // Neighbours come from GetSquareNeighboursAroundPoint and are filtered to tracked
                // objects; all three tests below use this list.
                List<BaseGameObject> sameObjectsAround = _GamePlayHelper.GetSquareNeighboursAroundPoint(gameObject.Coordinates).FindAll(
                    neighbor => neighbor.IsTracked);

                List<BaseGameObject> sameColors = sameObjectsAround.FindAll(
                    neighbor => neighbor.Color == gameObject.Color ||
                                neighbor.ObjectType == ObjectTypeEnum.PowerUpPrism);

                // Two or more neighbours of the same colour, with prism power-ups counting as any
                // colour, already form a match. For example, a red gem with one red neighbour and
                // one prism neighbour returns true.
                if (sameColors.Count > 1)
                {
                    return true;
                }

                //gems ingredient and bosterPrising matches
                List<BaseGameObject> powerupsSameColors = sameObjectsAround.FindAll(
                    neighbor => neighbor.ObjectGroup == ObjectGroupEnum.PowerUps);
                // A power-up next to another power-up also counts as a match.
                if (powerupsSameColors.Count > 0 && gameObject.ObjectGroup == ObjectGroupEnum.PowerUps)
                {
                    return true;
                }

                if (sameObjectsAround.Count(neighbor => neighbor.ObjectGroup == ObjectGroupEnum.Gem ||
                        (neighbor.ObjectGroup == ObjectGroupEnum.PowerUps && neighbor.ObjectType != ObjectTypeEnum.PowerUpPrism)) > 1)
                {
                    // Example: a red gem whose tracked neighbours are one blue gem and one green
                    // gem fails both tests above, but it has two recolourable neighbours, so it is
                    // kept as a reshuffle candidate.
                    if (gameObject.ObjectGroup == ObjectGroupEnum.Gem ||
                        (gameObject.ObjectGroup == ObjectGroupEnum.PowerUps && gameObject.ObjectType != ObjectTypeEnum.PowerUpPrism))
                    {
                        objectsForSort.Add(gameObject);
                    }
                }
            }

            return false;
        }

        private void SortGameObjects(List<BaseGameObject> objectsForSort)
        {
            RandomProvider rp = CellSuperVisor.DataProvider.RandomProvider;
            // The centre is chosen at random among the candidates from IsMatchAvailable, which
            // only calls this method with a non-empty list.
            BaseGameObject arrangeColorCandidate = rp.GetRandomInArray(objectsForSort.ToArray());

            // This neighbour list is not filtered by IsTracked, unlike the one in
            // IsMatchAvailable, so every gem and non-prism power-up around the centre is
            // recoloured.
            var nearByCandidates =
                _GamePlayHelper.GetSquareNeighboursAroundPoint(arrangeColorCandidate.Coordinates).FindAll(
                    neighbor =>
                        neighbor.ObjectGroup == ObjectGroupEnum.Gem ||
                        (neighbor.ObjectGroup == ObjectGroupEnum.PowerUps && !(neighbor.ObjectType == ObjectTypeEnum.PowerUpPrism)));

            foreach (var nearByCandidate in nearByCandidates)
            {
                Cell cell = CellSuperVisor.Container[nearByCandidate.CoordinateX, nearByCandidate.CoordinateY];
                BaseGameObject gameObject = cell.GamePlayObject;
                cell.DestroyGamePlayObject();

                // Each neighbour is destroyed and recreated with the centre's type and colour at
                // its own coordinates, giving the centre two or more same-coloured neighbours.
                var newColorInfo = new ResourceIdentifier(arrangeColorCandidate.ObjectType, arrangeColorCandidate.Color);
				BaseGameObject addGameObject;
				_objectsStorage.AddGameObject(newColorInfo, gameObject.Coordinates, out addGameObject);
            }
        }

        /// <summary>
		/// PreUpdate event procedure
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Arguments</param>
		protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// PreUpdate event processing
		/// </summary>
		/// <param name="trackedPoints">Points of cells with gems where we should process matches</param>
		/// <param name="trackedObjects">All tracked objects</param>
		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
		}

        public override void StopActivity()
        {
            base.StopActivity();

            // Undoes both subscriptions made in the constructor so the worker stops reacting after
            // it is stopped.
            CellSuperVisor.Changed -= OnStopObjectsMovement;
		    TutorialManager.Instance.TutorialCompleted -= TutorialComplete;

		}

		#region Hint in method
		/// <summary>
		/// Returns null when there is no board, and an empty list when no group has at least three
		/// cells. Example: a 3-cell red group found first and a 4-cell blue group found later give
		/// the blue group; with equal sizes the earlier group is kept because the comparison is
		/// strict.
		/// </summary>
		private List<Cell> MathHint()
		{
			if (_cellSuperVisor == null || _cellSuperVisor.Container == null)
			{
				return null;
			}

			Cell[,] container = _cellSuperVisor.Container;
			_currentQuery = new List<Cell>();
			List<Cell> matchList = new List<Cell>();
			_viewElement = new List<Cell>();

			for (int i = 0; i < _GridDimension.DimX; i++)
			{
				for (int j = 0; j < _GridDimension.DimY; j++)
				{
					// Cells visited by an earlier group are skipped; the colour test here is
					// loose, and CheckForAddToHint itself rejects untracked objects, which leaves
					// an empty group.
					if (!_viewElement.Contains(container[i, j]) && container[i, j].GamePlayObject != null
						&& container[i, j].GamePlayObject.Color != ColorEnum.Undefined)
					{
						CheckForAddToHint(i, j, container[i, j].GamePlayObject.Color);

						if (matchList.Count < _currentQuery.Count && _currentQuery.Count > 2)
						{
							matchList.Clear();
							matchList = _currentQuery;
						}

						_currentQuery = new List<Cell>();
					}
				}
			}

			return matchList;
		}

		/// <summary>
		/// Depth-first flood fill over the 8 surrounding cells: it adds tracked objects of the
		/// given colour that are not yet visited. Recursion depth can grow with the size of the
		/// group.
		/// </summary>
		private void CheckForAddToHint(int i, int j, ColorEnum color)
		{
			Cell currentCell = _cellSuperVisor.Container[i, j];

			if (currentCell == null)
			{
				return;
			}

			BaseGameObject gamePlayObject = currentCell.GamePlayObject;

			if (gamePlayObject == null || !gamePlayObject.IsTracked)
			{
				return;
			}

			if (gamePlayObject.Color != color)
			{
				return;
			}

			// Marking the cell before recursing is what stops the fill from revisiting cells and
			// looping forever.
			if (!_viewElement.Contains(currentCell))
			{
				_viewElement.Add(currentCell);
			}
			else
			{
				return;

			}

			if (!_currentQuery.Contains(currentCell))
			{
				_currentQuery.Add(currentCell);
			}

			if (currentCell.Position.X + 1 < _GridDimension.DimX)
			{
				CheckForAddToHint(currentCell.Position.X + 1, currentCell.Position.Y, color);
			}

			if (currentCell.Position.X - 1 >= 0)
			{
				CheckForAddToHint(currentCell.Position.X - 1, currentCell.Position.Y, color);
			}

			if (currentCell.Position.Y + 1 < _GridDimension.DimY)
			{
				CheckForAddToHint(currentCell.Position.X, currentCell.Position.Y + 1, color);
			}

			if (currentCell.Position.Y - 1 >= 0)
			{
				CheckForAddToHint(currentCell.Position.X, currentCell.Position.Y - 1, color);
			}

			// The four diagonal neighbours are followed as well, so groups are 8-connected,
			// matching the square neighbourhood used in IsMatchAvailable.
			if (currentCell.Position.X + 1 < _GridDimension.DimX)
			{
				if (currentCell.Position.Y + 1 < _GridDimension.DimY)
				{
					CheckForAddToHint(currentCell.Position.X + 1, currentCell.Position.Y + 1, color);
				}
			}
			if (currentCell.Position.X + 1 < _GridDimension.DimX)
			{
				if (currentCell.Position.Y - 1 >= 0)
				{
					CheckForAddToHint(currentCell.Position.X + 1, currentCell.Position.Y - 1, color);
				}
			}
			if (currentCell.Position.X - 1 >= 0)
			{
				if (currentCell.Position.Y + 1 < _GridDimension.DimY)
				{
					CheckForAddToHint(currentCell.Position.X - 1, currentCell.Position.Y + 1, color);
				}
			}
			if (currentCell.Position.X - 1 >= 0)
			{
				if (currentCell.Position.Y - 1 >= 0)
				{
					CheckForAddToHint(currentCell.Position.X - 1, currentCell.Position.Y - 1, color);
				}
			}
		}
		#endregion
	}
}
