/*
 * Shows energy as a slider and a "current/max" label, and animates losses. UpdateView stops
 * earlier coroutines and stores the new value. A rise or an unchanged value sets the slider at
 * once. A drop updates the label after 0.26 seconds and steps the slider down by one every 0.1
 * seconds, then calls UpdateView again to settle the display. Init must run first, because
 * SetProgress divides by the maximum.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements
{
    public class EnergyBar : MonoBehaviour
    {
        #region Const

        private const string _labelTextPattern = "{0}/{1}";

        #endregion

        #region Variables

        private UISlider _slider;

        private UILabel _label;

        private int _maxEnergy;

        private int _currentEnergy;

        #endregion

        #region Methods

        void Awake()
        {
            _slider = gameObject.GetComponent<UISlider>();
            _label = gameObject.GetComponentInChildren<UILabel>();
        }

        public void Init(int maxEnergy)
        {
            _maxEnergy = maxEnergy;
            _currentEnergy = 0;
        }

        public void UpdateView(int value)
        {
            StopAllCoroutines();
            if (_currentEnergy == value)
            {
                SetProgress(value);
                StartCoroutine(SetValue(value));
            }
            else
            {
                if (_currentEnergy < value)
                {
                    SetProgress(value);
                    StartCoroutine(SetValue(value));
                }
                else
                {
                    StartCoroutine(SetValue(value, 0.26f));
                    var damage = _currentEnergy - value;
                    StartCoroutine(UpdateProgress(damage, _currentEnergy));
                }
            }
            _currentEnergy = value;
        }

        /// <summary>
        /// Each step is a new coroutine; for example, a drop from 10 to 7 shows 9, 8 and 7 over 0.3
        /// seconds.
        /// </summary>
        IEnumerator UpdateProgress(int damage, int value)
        {
            if (damage > 0)
            {
                yield return new WaitForSeconds(0.1f);
                var newValue = value - 1;
                SetProgress(newValue);
                damage--;
                StartCoroutine(UpdateProgress(damage, newValue));
            }
            else
            {
                UpdateView(_currentEnergy);
            }
        }


        private void SetProgress(int value)
        {
            var progress = (float)value/_maxEnergy;
            _slider.value = progress;
        }

        private IEnumerator SetValue(int value, float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            _label.text = string.Format(_labelTextPattern, value, _maxEnergy);
        }
        #endregion
    }
}
