/*
 * Shows a countdown to the next batch of cross-promo coins. Awake caches the label and the
 * localized "in" text and refreshes that text when the language changes. Every frame, Update
 * toggles the panel and label, then formats the coin amount and remaining time if the panel is
 * enabled.
 */
namespace Assets.Scripts.Map.UI
{
    using Assets.Scripts.Game.Managers;
    using Assets.Scripts.Shared;
    using Assets.UnityCrossPromo.Scripts.Manager;
    using Assets.UnityCrossPromo.Scripts.Timer;

    using System;

    using UnityEngine;

    public class UIXCoinTimer : MonoBehaviour
    {
        private UILabel _label;

        public UIButton ButtonAdd;

        public UISprite PanelXCoinTimer;
        private string _inLabel;
        private void Awake()
        {
            _label = GetComponent<UILabel>();
            LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;
            OnLanguageChanged();
        }
        private void OnLanguageChanged()
        {
            _inLabel = LocalizationManager.Instance.GetTextValue("MapKeyPanelXCoinTimerIn");
        }

        private void Update()
        {
            SetVisible();
            if (PanelXCoinTimer.enabled)
            {
                TimeSpan t = TimeSpan.FromSeconds(UCPTimer.Instance.GetTimeToNextBatchOfCoins());
                // Only the Minutes and Seconds parts of the TimeSpan are printed, so hours are
                // dropped: 3725 seconds shows as 02:05.
                _label.text = string.Format("+{0} " + _inLabel + " {1:D2}:{2:D2}", UCPTimer.Instance.SimpleTimeActionCoins, t.Minutes, t.Seconds);
            }
        }

        private void SetVisible()
        {
            // A remaining time of exactly 0 hides the panel and label; ButtonAdd is only ever
            // switched on here.
            if (CrossPromoManager.Instance.IsCrossPromoActive && UCPTimer.Instance.GetTimeToNextBatchOfCoins() != 0)
            {
                ButtonAdd.enabled = true;
                PanelXCoinTimer.enabled = true;
                _label.enabled = true;
            }
            else
            {
                PanelXCoinTimer.enabled = false;
                _label.enabled = false;
            }
        }

        private void OnDestroy()
        {
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
        }
    }
}
