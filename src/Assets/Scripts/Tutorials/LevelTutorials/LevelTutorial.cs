/*
 * Runs a level's tutorial as a sequence of pages. Initialize marks each page's skip button and
 * last-page flag. In a running game it waits for the game-start notification before showing page
 * 0; otherwise it shows page 0 at once. ShowPage reuses one TutorialPage view and converts the
 * page's clickable cell hand points into _trackableElements, a cell-by-cell drag path.
 * TouchEnabled and TrackStartEnabled compare that path with the ObjectTracker's current track
 * list. Closing a page logs a timed step and advances to the next; closing the last page or
 * skipping logs Finished, tears down the view and the subscription, unblocks boost buttons and
 * raises TutorialCompleted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.CellSuperVisor.Helpers;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.UI;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using Assets.Scripts.Tutorials.View;
using UnityEngine;
using ColorEnum = Assets.Scripts.Shared.ColorEnum;
using Debug = Assets.Scripts.Shared.DebugLogger;
using Point = Assets.Scripts.Shared.Point;

namespace Assets.Scripts.Tutorials.LevelTutorials
{
    /// <summary>
    /// Level tutorial handler
    /// </summary>
    class LevelTutorial
    {
        #region Properties

        /// <summary>
        /// Tutorial to solve
        /// </summary>
        private TutorialData _tutorialData;

        /// <summary>
        /// Current page number
        /// </summary>
        private int _currentPageNumber;

        /// <summary>
        /// Level number
        /// </summary>
        private int _levelNumber;

        /// <summary>
        /// Level version
        /// </summary>
        private int _levelVersion;

        /// <summary>
        /// Date and time when tutorial page was starting
        /// </summary>
        private DateTime _displayStartTime;

        /// <summary>
        /// Trackable elements
        /// </summary>
        private List<Vector2> _trackableElements;

        /// <summary>
        /// Select direction
        /// </summary>
        private Point _selectDirection;

        /// <summary>
        /// Whether the tutorial is shown in a running game
        /// </summary>
        private bool _gameTutorial;

        /// <summary>
        /// Tutorial page view
        /// </summary>
        private TutorialPage _tutorialPage;

        #endregion

        #region .ctor

        /// <summary>
        /// Keeps the level number and version for step logging, and the tutorial data whose pages
        /// Initialize and ShowPage read.
        /// </summary>
        public LevelTutorial(LevelData levelData)
        {
            _levelNumber = levelData.LevelNumber;
            _levelVersion = levelData.LevelVersion;
            _tutorialData = levelData.TutorialData;
        }

        /// <summary>
        /// Internal use only - test tutorials!
        /// </summary>
        protected LevelTutorial()
        {
            // Level number and version stay 0, so Initialize reads the progress of level 0 and
            // every logged step reports level 0.
            _tutorialData = new TutorialData();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the tutorial is completed
        /// </summary>
        public event EventHandler TutorialCompleted;

        protected virtual void OnTutorialCompleted()
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler handler = TutorialCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Public and private and protected

        /// <summary>
        /// Clear data in pages (test tutorials)
        /// </summary>
        protected void ClearTutorialData()
        {
            // Drops every page added so far, so AddPage calls made before this are lost.
            _tutorialData = new TutorialData();
        }

        /// <summary>
        /// Initialize tutorial
        /// </summary>
        public void Initialize(bool gameTutorial = true)
        {
            _gameTutorial = gameTutorial;
            // Throws if the storage has no progress entry for this level number.
            LevelProgress levelProgress = LevelsStorage.Instance.LevelsProgress[_levelNumber];
            //Allow skipping pages of a finished level
            for (int index = 0; index < _tutorialData.Pages.Count; index++)
            {
                // On a finished level every page except the last gets a skip button. The last page
                // gets one only if it has no OK button: with three pages and an OK button on the
                // third, pages 0 and 1 can be skipped and page 2 cannot. Unfinished levels keep
                // the skip flags as authored.
                if (levelProgress.IsFinished)
                {
                    if (index != _tutorialData.Pages.Count - 1)
                    {
                        _tutorialData.Pages[index].TutorialText.IsSkipButton = true;
                    }
                    else
                    {
                        _tutorialData.Pages[index].TutorialText.IsSkipButton = !_tutorialData.Pages[index].TutorialText.IsOkButton;
                    }
                }
                // Set for every page regardless of progress, so pages added after Initialize are
                // not flagged.
                _tutorialData.Pages[index].IsLast = index == _tutorialData.Pages.Count - 1;
            }
            // Only in game mode is the handler attached, and CloseTutorial detaches it only in
            // game mode, keeping the pair balanced.
            if (_gameTutorial)
            {
                CellSuperVisor.CellSuperVisor.Instance.Changed += CellSuperVisor_Changed;
            }
            else
            {
                ShowPage(0);
            }
        }

        void CellSuperVisor_Changed(object sender, BaseGameObjectEventArgs e)
        {
            // Any matching notification while subscribed calls ShowPage(0) again, restarting from
            // the first page.
            if (e.Info == "Game started event")
            {
                ShowPage(0);
            }
        }

        protected void AddPage(TutorialPageData page)
        {
            _tutorialData.Pages.Add(page);
        }

        private void ShowPage(int pageNumber)
        {
            // The view is built and its Closed/Skipped handlers attached only once, then reused
            // for later pages until CloseTutorial clears it.
            if (_tutorialPage == null)
            {
                string tutorialPagePrefab = Strings.TutorialPagePrefab;
                GameObject page = UnityEngine.Object.Instantiate(Resources.Load(tutorialPagePrefab)) as GameObject;
                _tutorialPage = UIManager.Instance.AddNewUIElement<TutorialPage>(UIElementType.Tutorial, page.GetComponent<TutorialPage>());
                _tutorialPage.Closed += TutorialPage_Closed;
                _tutorialPage.Skipped += TutorialPage_Skipped;
            }
            _tutorialPage.Initialize(_tutorialData.Pages[pageNumber]);
            _currentPageNumber = pageNumber;
            //For drag finger tutorial calculate hand points
            List<TutorialHandPoint> tutorialHandPoints = _tutorialData.Pages[pageNumber].Hand.Points.FindAll(e => e.Element == TutorialElement.Cell);
            // Only cell hand points that land on a clickable game object of the same page are
            // kept, in hand-point order, as the corners of the drag path.
            List<Vector2> relativePoints = new List<Vector2>();
            _trackableElements = new List<Vector2>();
            foreach (TutorialHandPoint tutorialHandPoint in tutorialHandPoints)
            {
                TutorialGameObjectData data = _tutorialData.Pages[pageNumber].GameObjects.Find(e => e.Coordinates.X == tutorialHandPoint.RelativePoint.x && e.Coordinates.Y == tutorialHandPoint.RelativePoint.y && e.IsClickable);
                if (data != null)
                {
                    relativePoints.Add(tutorialHandPoint.RelativePoint);
                }
            }
            // Fills in every cell between consecutive corners, stepping by the larger of the x and
            // y distances. For corners (1,0) and (3,0), the difference is (2,0), the length is 2
            // and the step is (1,0), which appends (2,0) and (3,0) to give the path
            // (1,0),(2,0),(3,0). A diagonal from (0,0) to (2,2) steps by (1,1). With no kept
            // corners the path stays empty.
            if (relativePoints.Count > 0)
            {
                _trackableElements.Add(relativePoints[0]);
                for (int index = 0; index < relativePoints.Count - 1; index++)
                {
                    Vector2 selectDirection = relativePoints[index + 1] - relativePoints[index];
                    //Normalize
                    float length = Math.Max(Math.Abs(selectDirection.x), Math.Abs(selectDirection.y));
                    selectDirection = new Vector2(selectDirection.x / length, selectDirection.y / length);
                    for (int index1 = 1; index1 <= length; index1++)
                    {
                        _trackableElements.Add(relativePoints[index] + index1 * selectDirection);
                    }
                }
            }
            // Start time for the StepTime that LogTutorialStep reports when this page closes or is
            // skipped.
            _displayStartTime = DateTime.Now;
        }

        /// <summary>
        /// Goto next page or close tutorial if it is the last page
        /// </summary>
        void TutorialPage_Closed()
        {
            // The last page reports Finished, the first reports Started, and the rest report
            // Progress. A one-page tutorial logs Finished because the last-page test comes first.
            TutorialStatus tutorialStatus = TutorialStatus.Started;
            if (_currentPageNumber == _tutorialData.Pages.Count - 1)
            {
                tutorialStatus = TutorialStatus.Finished;
            }
            else if (_currentPageNumber == 0)
            {
                tutorialStatus = TutorialStatus.Started;
            }
            else
            {
                tutorialStatus = TutorialStatus.Progress;
            }
            LogTutorialStep(tutorialStatus);
            int nextPageNumber = _currentPageNumber + 1;
            // Closing the last page ends the tutorial instead of showing a page past the end.
            if (_tutorialData.Pages.Count == nextPageNumber)
            {
                CloseTutorial();
                return;
            }
            ShowPage(nextPageNumber);
        }

        void TutorialPage_Skipped()
        {
            // A skip logs Finished with the step number of the page that was showing, not of the
            // last page.
            LogTutorialStep(TutorialStatus.Finished);
            CloseTutorial();
        }

        private void LogTutorialStep(TutorialStatus status)
        {
            // Step is 1-based, so page index 2 is logged as step 3. StepTime is whole seconds,
            // truncated.
            TutorialStepData tutorialStepData = new TutorialStepData
            {
                LevelNumber = _levelNumber,
                LevelVersion = _levelVersion,
                Status = status,
                Step = _currentPageNumber + 1,
                StepName = _tutorialData.Pages[_currentPageNumber].StepName,
                StepTime = (int)(DateTime.Now - _displayStartTime).TotalSeconds,
                TutorialVersion = _tutorialData.Version
            };
            PlatformServices.PlatformServices.Instance.LogTutorialLevelAction(tutorialStepData);
        }

        void CloseTutorial()
        {
            if (_tutorialPage != null)
            {
                _tutorialPage.Close();
                // Clearing the reference makes a later ShowPage build a fresh view.
                _tutorialPage = null;
            }
            if (_gameTutorial)
            {
                CellSuperVisor.CellSuperVisor.Instance.Changed -= CellSuperVisor_Changed;
            }
            // Boost buttons are unblocked only if a HudController exists in the scene; otherwise
            // this step is skipped.
            HudController hudController = UnityEngine.Object.FindObjectOfType<HudController>();
            if (hudController != null)
            {
                hudController.BlockBoostsButtons(false);
            }
            OnTutorialCompleted();
        }

        /// <summary>
        /// Check if gem object in cell with point can be clicked or tracked (is part of game tutorial)
        /// </summary>
        /// <param name="checkedGemObject">Checked gem object</param>
        /// <returns>True - touch can be processed</returns>
        public bool TouchEnabled(BaseGameObject checkedGemObject)
        {
            // While the page waits for its OK button, no game object can be touched.
            TutorialPageData tutorialPageData = _tutorialData.Pages[_currentPageNumber];
            if (tutorialPageData.TutorialText.IsOkButton)
            {
                return false;
            }
            if(checkedGemObject.CoordinateX == 0 && checkedGemObject.CoordinateY == 4)
                Debug.Log("afsdf");
            // With an empty track list, only the first path cell can start a drag: for the path
            // (1,0),(2,0),(3,0), only the gem at (1,0) is accepted.
            if (!ObjectTracker.Instance.TrackListOfGameObjects.Contains(checkedGemObject) && _trackableElements.Count != 0 && ObjectTracker.Instance.TrackListOfGameObjects.Count == 0)
            {
                return (checkedGemObject.CoordinateX == (int)_trackableElements[0].x && checkedGemObject.CoordinateY == (int)_trackableElements[0].y);
            }
            List<int> trackListIndexes = new List<int>();
            // The allowed path indexes are the next cell (count), the last tracked cell (count-1)
            // and the one before it (count-2), so the player can extend or backtrack. With two
            // gems tracked on a three-cell path, indexes 2, 1 and 0 are all accepted. Indexes
            // outside the path are ignored, so an empty path accepts nothing.
            trackListIndexes.Add(ObjectTracker.Instance.TrackListOfGameObjects.Count);
            //For index removal on backtrack
            trackListIndexes.Add(ObjectTracker.Instance.TrackListOfGameObjects.Count - 1);
            trackListIndexes.Add(ObjectTracker.Instance.TrackListOfGameObjects.Count - 2);
			foreach (int trackListIndex in trackListIndexes) {
				if (trackListIndex >= 0 && trackListIndex < _trackableElements.Count) {
					Vector2 trackableGameObject = _trackableElements [trackListIndex];
					if (trackableGameObject.x == checkedGemObject.CoordinateX && trackableGameObject.y == checkedGemObject.CoordinateY) {
						return true;
					}
				}
			}
            return false;
        }

        public bool TrackStartEnabled()
        {
            // Reads _trackableElements[0], so it relies on the shown page having at least one path
            // cell.
            TutorialPageData tutorialPageData = _tutorialData.Pages[_currentPageNumber];
            IGamePlayHelper<BaseGameObject> playHelper = CellSuperVisor.CellSuperVisor.Instance.PlayHelper;
            List<Point> points = new List<Point>();
            foreach (TutorialGameObjectData gameObjectData in tutorialPageData.GameObjects)
            {
                if (gameObjectData.IsClickable)
                {
                    points.Add(gameObjectData.Coordinates);
                }
            }
            // Board objects at the page's clickable coordinates; the four counts below are all
            // compared with the track list size.
            List<BaseGameObject> gameObjects = playHelper.GetGameObjectsByPoints(points);
            //Get only tracked game objects
            List<BaseGameObject> trackedGameObjects = gameObjects.FindAll(e => e.IsTracked == true);
            //Get only tracked game objects with color like trackable first element color
            ColorEnum matchColor = CellSuperVisor.CellSuperVisor.Instance.Container[(int)_trackableElements[0].x, (int)_trackableElements[0].y].Color;
            // Keeps only tracked objects whose color matches the board cell at the start of the
            // path.
            List<BaseGameObject> matchedGameObjects = gameObjects.FindAll(e => e.IsTracked && e.Color == matchColor);
            // Passes a copy because GetPossibleMatchSize removes entries as it visits them, and
            // matchedGameObjects.Count is still needed below.
            int possibleMatchSize = GetPossibleMatchSize(new List<BaseGameObject>(matchedGameObjects), (int)_trackableElements[0].x, (int)_trackableElements[0].y);
            // True as soon as the track list size equals any one of the four sizes; for a page
            // with three game objects, tracking three gems is enough.
            return ObjectTracker.Instance.TrackListOfGameObjects.Count == tutorialPageData.GameObjects.Count //match all game objects - finish tutorial
                || ObjectTracker.Instance.TrackListOfGameObjects.Count == trackedGameObjects.Count //match all tracked game objects - finish tutorial
                || ObjectTracker.Instance.TrackListOfGameObjects.Count == matchedGameObjects.Count //matched all game objects like first game object - finish tutorial
                || ObjectTracker.Instance.TrackListOfGameObjects.Count == possibleMatchSize;//matched all game objects that possible for matching
        }

        /// <summary>
        /// Count all possible matched game objects
        /// </summary>
        /// <param name="gameObjects">All related game objects</param>
        /// <returns>Possible match size</returns>
        private int GetPossibleMatchSize(List<BaseGameObject> gameObjects, int startX, int startY)
        {
            List<BaseGameObject> listOfObjects = new List<BaseGameObject>();
            // Flood fill from the start cell. The start object is not removed first, so it is
            // counted only when reached back through a neighbor. For (1,0),(2,0),(3,0) starting at
            // (1,0), the fill visits (2,0), then (1,0), then (3,0), giving 3; a start cell with no
            // neighbor gives 0.
            BaseGameObject firstObject = gameObjects.Find(e => e.CoordinateX == startX && e.CoordinateY == startY);
            AddObjectToTrack(firstObject, gameObjects, listOfObjects);
            return listOfObjects.Count;
        }

        /// <summary>
        /// Add game object to tracklist and recursively call to add neighbors of that game object
        /// </summary>
        /// <param name="firstObject">Game object</param>
        /// <param name="gameObjects">Game objects to take neighbors</param>
        /// <param name="listOfObjects">List of matched game objects</param>
        private void AddObjectToTrack(BaseGameObject firstObject, List<BaseGameObject> gameObjects, List<BaseGameObject> listOfObjects)
        {

            // All eight surrounding cells, diagonals included.
            List<Point> points = new List<Point>();
            points.Add(new Point(firstObject.CoordinateX - 1, firstObject.CoordinateY));
            points.Add(new Point(firstObject.CoordinateX + 1, firstObject.CoordinateY));
            points.Add(new Point(firstObject.CoordinateX - 1, firstObject.CoordinateY - 1));
            points.Add(new Point(firstObject.CoordinateX + 1, firstObject.CoordinateY - 1));
            points.Add(new Point(firstObject.CoordinateX - 1, firstObject.CoordinateY + 1));
            points.Add(new Point(firstObject.CoordinateX + 1, firstObject.CoordinateY + 1));
            points.Add(new Point(firstObject.CoordinateX, firstObject.CoordinateY - 1));
            points.Add(new Point(firstObject.CoordinateX, firstObject.CoordinateY + 1));
            foreach (Point point in points)
            {
                BaseGameObject baseGameObject = gameObjects.Find(e => e.CoordinateX == point.X && e.CoordinateY == point.Y);
                if (baseGameObject != null)
                {
                    listOfObjects.Add(baseGameObject);
                    // Removing before recursing ensures each object is counted once and that the
                    // recursion ends.
                    gameObjects.Remove(baseGameObject);
                    AddObjectToTrack(baseGameObject, gameObjects, listOfObjects);
                }
            }
        }

        #endregion
    }
}
