/*
 * Shows gem progress toward filling a bar as a rounded percentage and a slider value. The same
 * method also writes the number of bars into _counter, which UpdateCounterView can set on its own.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class FillBarLevelTargetBar : LevelTargetBar
	{
        const string _progressTextPattern = "{0}%";

        [SerializeField]
        UILabel _counter;

        public void UpdateCounterView(int value) 
        {
            _counter.text = value.ToString();
        }

        public void UpdateProgressBarView(int barAmount, int currentGemsAmount, int gemsForFillBarAmount) 
        {
            // For example, 1 of 8 gems gives 0.125; Mathf.RoundToInt rounds 12.5 to the even 12,
            // so the label reads 12%.
            float sliderValue = currentGemsAmount / (float)gemsForFillBarAmount;
            _progress.text = String.Format( _progressTextPattern, Mathf.RoundToInt( sliderValue * 100));
            UpdateProgressBarSlider(sliderValue);
            _counter.text = barAmount.ToString();
            PlayScaleAnimation();
        }
	}
}
