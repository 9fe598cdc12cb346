/*
 * Shows dragons-defeated progress as "current/target" text until the counts match, then hides the
 * text and shows the check sprite. The slider gets current over target in float, so 3 of 4 gives
 * 0.75, and the scale animation plays.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class DefeatDragonsLevelTargetBar : LevelTargetBar
	{
        const int _targetBossAmount = 1;
        const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView( int currentDragonsAmount, int targetDragonsAmount) 
        {
            if (currentDragonsAmount != targetDragonsAmount ) 
            {
                _progress.text = String.Format( _progressTextPattern, currentDragonsAmount, targetDragonsAmount);
            } else 
            {
                _checkSprite.gameObject.SetActive(true);
                _progress.gameObject.SetActive(false);
            }

            float sliderValue = currentDragonsAmount / (float)targetDragonsAmount;
            UpdateProgressBarSlider(sliderValue);
            PlayScaleAnimation();
        }

		
	}
}
