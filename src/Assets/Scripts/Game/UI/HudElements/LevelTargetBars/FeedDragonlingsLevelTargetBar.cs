/*
 * Shows progress as "current/target" text or, when the counts are equal, the check sprite, then
 * sets the slider to their float ratio and plays the scale animation. A zero target yields NaN or
 * infinity rather than an exception.
 */
namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public class FeedDragonlingsLevelTargetBar : LevelTargetBar
	{
		const string _progressTextPattern = "{0}/{1}";

		public void UpdateProgressBarView( int currentDragonlingAmount, int targetDragonlingAmount) 
		{
			if (currentDragonlingAmount != targetDragonlingAmount) 
			{
				_progress.text = string.Format( _progressTextPattern, currentDragonlingAmount, targetDragonlingAmount);
			} else 
			{
				_checkSprite.gameObject.SetActive(true);
				_progress.gameObject.SetActive(false);
			}

			float sliderValue = currentDragonlingAmount / (float)targetDragonlingAmount;
			UpdateProgressBarSlider(sliderValue);
			PlayScaleAnimation();
		}
	}
}
