/*
 * Shows hatched-egg progress as "current/target" text until the counts match, then shows the check
 * sprite instead. The slider gets current divided by target in float, so 2 of 5 gives 0.4, and the
 * scale animation plays on each call.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class HatchDragonlingEggsLevelTargetBar : LevelTargetBar
	{
		const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView(int currentEggsAmount, int targetEggsAmount) 
		{
			if (currentEggsAmount != targetEggsAmount) 
            {
				_progress.text = String.Format( _progressTextPattern, currentEggsAmount, targetEggsAmount);
            } else 
            {
				_checkSprite.gameObject.SetActive(true);
				_progress.gameObject.SetActive(false);
            }

            float sliderValue = currentEggsAmount / (float)targetEggsAmount;
			UpdateProgressBarSlider(sliderValue);
			PlayScaleAnimation();
		}
	}
}
