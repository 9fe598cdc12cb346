/*
 * Drives tutorials through TutorialManager and reads the text and children of their on-screen
 * TutorialPage. One test opens a real level and checks the page, its live language switch and
 * which drag ends it. The others show the loadout boost tutorial directly, step it with element
 * clicks or the skip button, and watch TutorialCompleted and IsShow. Their setups differ only in
 * whether level 1 already has progress, which decides whether the skip button is shown.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Tutorials.Data;
using Assets.Scripts.Tutorials.View;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A tutorial's pages shown and stepped through by TutorialManager and LevelTutorial, with
    /// their view, TutorialPage: a level's own tutorial in the Game scene, and the loadout's boost
    /// tutorial.
    /// </summary>
    public class TutorialTests : EngineTestBase
    {
        [Fact]
        public void LevelTutorialShowsWhenTheGameStartsFollowsTheLanguageRefusesMovesOffItsPathAndItsMoveEndsIt()
        {
            GameLevel.Open();
            // Close runs in finally, so a failed assert does not leave the level open for later
            // tests.
            try
            {
                LocalizationManager.Instance.Initialize();
                GameLevel.Start(0);
                var page = UnityEngine.Object.FindObjectOfType<TutorialPage>();
                Assert.True(TutorialManager.Instance.IsShow);
                Assert.Equal("Drag across 3 or more gems of the same color to make a match!", Text(page, "_text"));
                Assert.True(Child(page, "_hand").activeSelf);

                // The label changes without the tutorial being reopened, so the page follows
                // language changes while it is shown.
                LocalizationManager.Instance.ChangeLanguage("ru");
                Assert.Equal("Проведи по 3 или более камням одного цвета, чтобы собрать их!", Text(page, "_text"));

                // This drag has its ends swapped against the one below, so it leaves the
                // tutorial's path and is refused; the tutorial stays.
                GameLevel.Drag(2, 0, 0, 0);
                GameLevel.Run(1f);
                Assert.True(TutorialManager.Instance.IsShow);

                // The matching drag, with three seconds of play to finish it, ends the tutorial.
                GameLevel.Drag(0, 0, 2, 0);
                GameLevel.Run(3f);
                Assert.False(TutorialManager.Instance.IsShow);
            }
            finally
            {
                GameLevel.Close();
            }
        }

        [Fact]
        public void PagesFollowTheClickedElementsAndTheLastOneCompletesTheTutorial()
        {
            LocalizationManager.Instance.Initialize();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            bool completed = false;
            TutorialManager.Instance.TutorialCompleted += (sender, e) => completed = true;

            TutorialManager.Instance.ShowTutorial(TutorialType.BuyBoostTutorial, new LevelData { LevelNumber = 1 });
            EngineHost.Frame();
            var page = UnityEngine.Object.FindObjectOfType<TutorialPage>();
            Assert.Equal("Tap a boost to take it into the level!", Text(page, "_text"));
            // Level 1 has no progress here, so no skip is offered; compare the next test.
            Assert.False(Child(page, "BtnSkip").activeSelf);

            // LoadoutBoost1 leaves the page unchanged while LoadoutBoost2 moves it on: only the
            // element the page waits for advances it.
            TutorialManager.Instance.OnElementClicked(TutorialElement.LoadoutBoost1);
            Assert.Equal("Tap a boost to take it into the level!", Text(page, "_text"));
            TutorialManager.Instance.OnElementClicked(TutorialElement.LoadoutBoost2);
            Assert.Equal("This one is on us. Take it for free!", Text(page, "_text"));
            TutorialManager.Instance.OnElementClicked(TutorialElement.BoostOffer1);
            Assert.True(TutorialManager.Instance.IsShow);
            // The play button is the last awaited element; after one more frame the tutorial has
            // completed and its page object is gone.
            TutorialManager.Instance.OnElementClicked(TutorialElement.LoadoutPlayButton);
            EngineHost.Frame();

            Assert.True(completed);
            Assert.False(TutorialManager.Instance.IsShow);
            Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialPage>());
        }

        [Fact]
        public void OnAFinishedLevelThePageOffersSkipAndSkipEndsTheTutorial()
        {
            LocalizationManager.Instance.Initialize();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            // Progress on level 1 is the only setup difference from the test above, and it makes
            // BtnSkip visible.
            LevelsStorage.Instance.UpdateLevelProgress(1, new LevelProgress(500, 1));
            bool completed = false;
            TutorialManager.Instance.TutorialCompleted += (sender, e) => completed = true;

            TutorialManager.Instance.ShowTutorial(TutorialType.BuyBoostTutorial, new LevelData { LevelNumber = 1 });
            EngineHost.Frame();
            var page = UnityEngine.Object.FindObjectOfType<TutorialPage>();
            Assert.True(Child(page, "BtnSkip").activeSelf);

            // Completion and IsShow are checked right after this click, with no frame run in
            // between.
            Child(page, "BtnSkip").SendMessage("OnClick");

            Assert.True(completed);
            Assert.False(TutorialManager.Instance.IsShow);
        }

        private static string Text(TutorialPage page, string name)
        {
            // Transform.Find returns null for a missing child, so a renamed child fails here with
            // a null reference rather than an assert.
            return page.transform.Find(name).GetComponent<UILabel>().text;
        }

        private static GameObject Child(TutorialPage page, string name)
        {
            return page.transform.Find(name).gameObject;
        }
    }
}
