/*
 * Shows progress as "current/target" text or, once the counts are equal, the check sprite, and
 * sets the slider to their float ratio; no scale animation plays.
 */
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	class LostDragonlingsLevelTargetBar: LevelTargetBar 
	{
		const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView( int currentDoorAmount, int targetDoorAmount) 
		{
			if (currentDoorAmount != targetDoorAmount) 
			{
				_progress.text = String.Format(_progressTextPattern, currentDoorAmount, targetDoorAmount);
			} else 
			{
				_checkSprite.gameObject.SetActive(true);
				_progress.gameObject.SetActive(false);
			}
			float sliderValue = currentDoorAmount / (float)targetDoorAmount;
			UpdateProgressBarSlider(sliderValue);
		}

	}
}
