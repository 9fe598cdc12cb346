/*
 * Shows a countdown to the next energy unit beside the energy panel, and shows it only while
 * energy is below 5. `Update` refreshes visibility and text every frame from `EnergyRestoreTimer`,
 * so the text stays current without events. The energy event just re-applies visibility, and the
 * language event refreshes the cached localized word.
 */
namespace Assets.Scripts.Map.UI
{
    using System;

    using Assets.Scripts.Configuration;
    using Assets.Scripts.Game.Managers;
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Progress.User;
    using Assets.Scripts.Shared;

    public class UIEnergyTimer : HelperSubscribe
    {
        private UserStorage _instancePlayer;
        private EnergyRestoreTimer _instanceTimer;
        private UILabel _label;

        public UISprite ButtonAdd;
        public UISprite PanelEnergy;

        /// <summary>
        /// Localized word placed before the countdown; cached so `Update` does not look it up every
        /// frame.
        /// </summary>
        private string _inLabel;
        public override void Init()
        {
            _instanceTimer = EnergyRestoreTimer.Instance;
            _instancePlayer = UserStorage.Instance;
            _label = GetComponent<UILabel>();
            // `_label` must already be set here, because `SetVisible` toggles it.
            EnergyChanged();
            OnLanguageChanged();
        }

        private void OnLanguageChanged()
        {
            _inLabel = LocalizationManager.Instance.GetTextValue("MapKeyPanelXCoinTimerIn");
        }

        private void Update()
        {
            SetVisible();

            // Formats minutes and seconds only: 125 seconds shows as "02:05", and 3725 seconds
            // also shows as "02:05", because `TimeSpan.Minutes` drops the hour.
            var timeSpan = TimeSpan.FromSeconds(_instanceTimer.SecondsForRestore);

            _label.text = string.Format("+1 " + _inLabel + " {0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        }

        private void SetVisible()
        {
            // Below 5 energy, the add button, panel and countdown appear; at 5 or more all three
            // are hidden. Each one is written only when its state differs.
            if (_instancePlayer.Energy.TotalValue < 5)
            {
                if (!ButtonAdd.enabled)
                {
                    ButtonAdd.enabled = true;
                }

                if (!PanelEnergy.enabled)
                {
                    PanelEnergy.enabled = true;
                }

                if (!_label.enabled)
                {
                    _label.enabled = true;
                }
            }
            else
            {
                if (ButtonAdd.enabled)
                {
                    ButtonAdd.enabled = false;
                }

                if (PanelEnergy.enabled)
                {
                    PanelEnergy.enabled = false;
                }

                if (_label.enabled)
                {
                    _label.enabled = false;
                }
            }
        }

        private void EnergyChanged()
        {
            SetVisible();
        }

        public override void Subscribe()
        {
            _instancePlayer.EnergyChanged += EnergyChanged;
            LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;
        }

        public override void Unsubscribe()
        {
            _instancePlayer.EnergyChanged -= EnergyChanged;
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
        }
    }
}
