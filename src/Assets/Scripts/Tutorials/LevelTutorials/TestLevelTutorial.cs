/*
 * Builds a fixed five-page tutorial through the protected parameterless constructor and AddPage,
 * so it needs no level data and runs as level 0. The pages are an intro with an OK button, a
 * three-gem drag along row 0, a boost tap, a one-cell boost placement, and a closing description
 * page with an OK button.
 */
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.Tutorials.LevelTutorials
{
    /// <summary>
    /// Test level tutorial for debugging
    /// </summary>
    class TestLevelTutorial : LevelTutorial
    {
        /// <summary>
        /// The base constructor runs first and starts with an empty page list, so pages are kept in
        /// the order they are added here.
        /// </summary>
        public TestLevelTutorial()
        {
            #region First page Select with dragon

            TutorialPageData pageData1 = new TutorialPageData();
            pageData1.GameElements.Add(TutorialElement.Dragon);
            pageData1.TutorialText.Text = "Drag across 3 or more gems of same color to make a match!";
            pageData1.TutorialText.ViewRect = new Rect(0.5f, 0.7f, 0.5f, 0.3f);
            pageData1.TutorialText.IsOkButton = true;
            pageData1.TutorialText.IsSkipButton = true;
            // The hand points at the OK button, not at a cell, so this page's drag path is empty.
            // TouchEnabled also rejects every gem while the OK button is shown.
            pageData1.Hand.Points.Add(new TutorialHandPoint(TutorialElement.OkButton));
            AddPage(pageData1);
            #endregion

            #region Second page Drag tutorial

            TutorialPageData pageData3 = new TutorialPageData();
            pageData3.GameObjects.Add(new TutorialGameObjectData(new global::Assets.Scripts.Shared.Point(1, 0)));
            pageData3.GameObjects.Add(new TutorialGameObjectData(new global::Assets.Scripts.Shared.Point(2, 0)));
            pageData3.GameObjects.Add(new TutorialGameObjectData(new global::Assets.Scripts.Shared.Point(3, 0)));
            pageData3.TutorialText.Text = "Drag across 3 or more gems of same color to make a match!";
            pageData3.TutorialText.ViewRect = new Rect(0.5f, 0.7f, 0.5f, 0.3f);
            // If these three cells are clickable game objects of this page, ShowPage turns the
            // points into the drag path (1,0),(2,0),(3,0).
            pageData3.Hand.Points.Add(new TutorialHandPoint(TutorialElement.Cell, new Vector2(1, 0), 300));
            pageData3.Hand.Points.Add(new TutorialHandPoint(TutorialElement.Cell, new Vector2(2, 0), 300));
            pageData3.Hand.Points.Add(new TutorialHandPoint(TutorialElement.Cell, new Vector2(3, 0), 300));
            AddPage(pageData3);
            #endregion

            #region Third page Boost tutorial

            TutorialPageData pageData4 = new TutorialPageData();
            pageData4.GameElements.Add(TutorialElement.Boost1);
            pageData4.TutorialText.Text = "Tap there to use a boost!";
            pageData4.TutorialText.ViewRect = new Rect(0.5f, 0.6f, 0.4f, 0.25f);
            // No cell points, so this page's drag path is empty.
            pageData4.Hand.Points.Add(new TutorialHandPoint(TutorialElement.Boost1));
            AddPage(pageData4);
            #endregion

            #region Fourth page Boost placement tutorial

            TutorialPageData pageData5 = new TutorialPageData();
            pageData5.GameObjects.Add(new TutorialGameObjectData(new global::Assets.Scripts.Shared.Point(1, 0)));
            pageData5.TutorialText.Text = "Place boost in game grid!";
            pageData5.TutorialText.ViewRect = new Rect(0.5f, 0.6f, 0.4f, 0.25f);
            // A single cell point gives a one-cell path, (1,0), when that object is clickable.
            pageData5.Hand.Points.Add(new TutorialHandPoint(TutorialElement.Cell, new Vector2(1, 0), 300));
            AddPage(pageData5);
            #endregion

            #region Fifth page Bomb description

            TutorialPageData pageData6 = new TutorialPageData();
            pageData6.GameObjects.Add(new TutorialGameObjectData(new global::Assets.Scripts.Shared.Point(1, 0)));
            pageData6.TutorialText.Text = "Bomb description!";
            pageData6.TutorialText.ViewRect = new Rect(0.5f, 0.7f, 0.4f, 0.5f);
            pageData6.TutorialText.IsOkButton = true;
            // As the last page of a finished level, Initialize overrides this skip flag to false
            // because the page has an OK button; on an unfinished level it stays true.
            pageData6.TutorialText.IsSkipButton = true;
            AddPage(pageData6);
            #endregion
        }
    }
}
