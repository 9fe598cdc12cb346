/*
 * Keeps a label showing the user's total gem value, formatted through Helper.ToCommaString, and
 * rewrites it on each GemsChanged event; Subscribe relies on Init having stored the user storage
 * instance.
 */
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using Assets.Scripts.Map.Class;

namespace Assets.Scripts.Map.UI
{
    public class UIGemPlayer : HelperSubscribe
    {
        private UserStorage _instanceUser;
        private UILabel _label;

        public override void Init()
        {
            _instanceUser = UserStorage.Instance;
            _label = GetComponent<UILabel>();

            // Fills the label once at start instead of waiting for the first change.
            GemChange();
        }

        public override void Subscribe()
        {
            _instanceUser.GemsChanged += GemChange;
        }

        public override void Unsubscribe()
        {
            _instanceUser.GemsChanged -= GemChange;
        }

        private void GemChange()
        {
            DebugLogger.LogWarning(_instanceUser.Gems.TotalValue);
            _label.text = Helper.ToCommaString(_instanceUser.Gems.TotalValue);
        }
    }
}
