/*
 * Shows progress toward a fixed target of one boss. Below the target it writes "current/1"; at
 * exactly 1 it hides the text and shows the check sprite. The slider gets current divided by 1,
 * and the scale animation plays on every call.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class BossFightLevelTargetBar : LevelTargetBar
	{
        const int _targetBossAmount = 1;
        const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView(int currentBossAmount) 
        {
            if (currentBossAmount != _targetBossAmount) 
            {
                _progress.text = String.Format( _progressTextPattern, currentBossAmount, _targetBossAmount);
            } else 
            {
                _checkSprite.gameObject.SetActive(true);
                _progress.gameObject.SetActive(false);
            }

            float sliderValue = currentBossAmount / (float)_targetBossAmount;
            UpdateProgressBarSlider(sliderValue);
            PlayScaleAnimation();
        }
	}
}
