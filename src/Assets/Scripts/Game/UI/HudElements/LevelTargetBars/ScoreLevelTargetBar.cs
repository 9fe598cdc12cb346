/*
 * Adds only a label for the target score; slider handling is inherited from LevelTargetBar.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class ScoreLevelTargetBar : LevelTargetBar
	{
		[SerializeField]
		UILabel _targetScores;

		public void UpdateTargetScores(int value) 
		{
			_targetScores.text = value.ToString();
		}
	}
}
