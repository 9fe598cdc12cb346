/*
 * Builds a three-page tutorial for the loadout screen. After clearing the tutorial data, it adds
 * pages in order pointing at a loadout boost, a boost offer and the play button. Each page gets a
 * step name, its text localized at construction time, the same text rectangle and the localization
 * key.
 */
using Assets.Scripts.Tutorials.Data;
using UnityEngine;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.Managers;

namespace Assets.Scripts.Tutorials.LevelTutorials
{
	class BuyBoostTutorial : LevelTutorial
    {
		public BuyBoostTutorial (LevelData levelData) : base (levelData)
		{
			ClearTutorialData();

			{
				var page = new TutorialPageData();
				page.StepName = "tutorialLoadOut_step1";
				page.OutOfGameElements.Add(TutorialElement.LoadoutBoost2);
				page.TutorialText.Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue ("KeytutorialLoadOut_step1");
				page.TutorialText.ViewRect = new Rect(0.5f, 0.8f, 0.5f, 0.3f);
				// The key is stored alongside the already resolved text, so the text can be looked
				// up again from it.
				page.TutorialText.LocalizationKey = "KeytutorialLoadOut_step1";
				AddPage (page);
			}
			
			{
				var page = new TutorialPageData();
				page.StepName = "tutorialLoadOut_step2";
				page.OutOfGameElements.Add(TutorialElement.BoostOffer1);
				page.TutorialText.Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue ("KeytutorialLoadOut_step2");
				page.TutorialText.ViewRect = new Rect(0.5f, 0.8f, 0.5f, 0.3f);
				page.TutorialText.LocalizationKey = "KeytutorialLoadOut_step2";
				AddPage (page);
			}
			
			{
				var page = new TutorialPageData();
				page.StepName = "tutorialLoadOut_step3";
				page.OutOfGameElements.Add(TutorialElement.LoadoutPlayButton);
				page.TutorialText.Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue ("KeytutorialLoadOut_step3");
				page.TutorialText.ViewRect = new Rect(0.5f, 0.8f, 0.5f, 0.3f);
				page.TutorialText.LocalizationKey = "KeytutorialLoadOut_step3";
				AddPage (page);
			}
		}
	}
}
