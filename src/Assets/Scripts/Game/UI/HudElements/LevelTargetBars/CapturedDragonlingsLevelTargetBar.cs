/*
 * Shows progress as "current/target" text, or shows the check sprite once the counts are equal,
 * and sets the slider to their float ratio. A zero target gives NaN or infinity instead of an
 * exception, and unlike most sibling bars no scale animation plays.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	class CapturedDragonlingsLevelTargetBar: LevelTargetBar
	{
		const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView( int currentDragonlingsAmount, int targetDragonlingsAmount) 
		{
			if (currentDragonlingsAmount != targetDragonlingsAmount) 
			{
				_progress.text = String.Format( _progressTextPattern, currentDragonlingsAmount, targetDragonlingsAmount);
			} else 
			{
				_checkSprite.gameObject.SetActive(true);
				_progress.gameObject.SetActive(false);
			}

			var sliderValue = currentDragonlingsAmount / (float)targetDragonlingsAmount;
			UpdateProgressBarSlider(sliderValue);
		}
	}
}
