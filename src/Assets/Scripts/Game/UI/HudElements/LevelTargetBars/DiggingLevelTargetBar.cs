/*
 * Shows row progress as "current/target" and swaps to the check sprite only when the counts are
 * exactly equal. A count past the target, such as 6 of 5, still shows as text and passes 1.2 to
 * the slider.
 */
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class DiggingLevelTargetBar : LevelTargetBar
	{
		const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView(int currentRowAmount, int targetRowAmount) 
		{
			if (currentRowAmount != targetRowAmount) 
			{
				_progress.text = String.Format( _progressTextPattern, currentRowAmount, targetRowAmount);
			} else 
			{
				_checkSprite.gameObject.SetActive(true);
				_progress.gameObject.SetActive(false);
			}

			float sliderValue = currentRowAmount / (float)targetRowAmount;
			UpdateProgressBarSlider(sliderValue);
			PlayScaleAnimation();
		}
	}
}
