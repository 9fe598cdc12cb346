/*
 * Shows the player's total energy in a `UILabel`: `Init` writes the current value, and each energy
 * change rewrites it after logging the value as a warning.
 */
namespace Assets.Scripts.Map.UI
{
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Progress.User;
    using Assets.Scripts.Shared;

    using Assets.Scripts.Map.Constants;

    public class UIEnergyPlayer : HelperSubscribe
    {
        private UserStorage _instanceUser;
        private UILabel _label;

        public override void Init()
        {
            _instanceUser = UserStorage.Instance;
            _label = this.GetComponent<UILabel>();
            EnergyChange();
        }

        public override void Subscribe()
        {
            _instanceUser.EnergyChanged += EnergyChange;
        }

        public override void Unsubscribe()
        {
            _instanceUser.EnergyChanged -= EnergyChange;
        }

        private void EnergyChange()
        {
            DebugLogger.LogWarning(_instanceUser.Energy.TotalValue);
            _label.text = _instanceUser.Energy.TotalValue.ToString();
        }
    }
}
