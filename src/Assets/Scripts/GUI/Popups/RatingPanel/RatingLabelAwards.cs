/*
 * Shows one of four localized award texts, cycling through them on each Start. The index of the
 * next text is kept in PlayerPrefs under Key. An index beyond the last entry wraps to 0. For
 * example, a stored 3 shows the fourth text and stores 4, and the next Start wraps back to the
 * first text.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.RatingPanel
{
    public class RatingLabelAwards : MonoBehaviour
    {

        [SerializeField]
        private UILabel _label;

        private List<string> _awardsDescription; 

        private const string Key = "Key_RatingLabelAwards";
        private int _count;

        private void Start()
        {
            _awardsDescription = new List<string>()
                {
                    "KeyRatingLabelAward1",
                    "KeyRatingLabelAward2",
                    "KeyRatingLabelAward3",
                    "KeyRatingLabelAward4",
                };
            if (PlayerPrefs.HasKey(Key))
            {
                _count = PlayerPrefs.GetInt(Key);
            }
                
            if (_count > _awardsDescription.Count-1)
            {
                _count = 0;
            }
            // The number 100 fills the {0} placeholder of the chosen text.
            _label.text = string.Format(LocalizationManager.Instance.GetTextValue(_awardsDescription[_count]), 100);
            _count++;
            // Saves immediately, so the next Start shows the following text even if the app exits
            // right away.
            PlayerPrefs.SetInt(Key, _count);
            PlayerPrefs.Save();
        }
    }
}
