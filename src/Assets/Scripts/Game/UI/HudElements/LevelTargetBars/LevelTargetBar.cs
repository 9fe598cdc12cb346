/*
 * Base for the level target bars. Awake finds the UISlider on the bar's own object and the
 * Animation on the serialized progress label, and both helpers silently do nothing when either is
 * missing. Subclasses write _progress and _checkSprite directly.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	public abstract class LevelTargetBar : MonoBehaviour
	{
        const string _targetScaleAnimation = "TargetScaleAnimation";

        [SerializeField]
        protected UILabel _progress;

        [SerializeField]
        protected UISprite _checkSprite;

        protected UISlider _slider;
        Animation _animation;

		void Awake()
        {
            _slider = gameObject.GetComponent<UISlider>();

			if (_progress != null)
			{
				_animation = _progress.GetComponent<Animation>();
			}
		}

        public virtual void UpdateProgressBarSlider(float value) 
        {
            if (_slider != null) 
            {
                _slider.value = value;
            }
        }

		protected void PlayScaleAnimation()
		{
			if (_animation != null)
			{
				_animation.Play(_targetScaleAnimation);
			}
		}
	}
}
