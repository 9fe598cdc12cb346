/*
 * Shows one info row per boost type, each with its icon and description, or with a lock icon and
 * grey text when the boost is not yet unlocked. PopupInfo passes every row its boost type and
 * unlocked state from BoostsManager.
 */
using UnityEngine;
using Assets.Scripts.Boosts;
using Assets.Scripts.Shared;
using Assets.Scripts.Configuration;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupInfo : PopupBase
    {
        [SerializeField]
        private PopupInfoItemView[] _infoItems;
                
        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            InitBoostInfoItems();
        }

        /// <summary>
        /// Each boost is bound to a fixed slot, so the serialized array needs at least six rows in
        /// this order.
        /// </summary>
        private void InitBoostInfoItems()
        {
            //0 - Bomb
            _infoItems[0].Initialize(BoostType.Bomb, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.Bomb));
            //1 - Arrow
            _infoItems[1].Initialize(BoostType.Arrow, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.Arrow));
            //2 - Prism
            _infoItems[2].Initialize(BoostType.Prism, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.Prism));
            //3 - Clear the Dragon
            _infoItems[3].Initialize(BoostType.ClearDragon, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.ClearDragon));
            //4 - Open the Prison
            _infoItems[4].Initialize(BoostType.OpenPrison, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.OpenPrison));
            //5 - Feed the Dragonling
            _infoItems[5].Initialize(BoostType.FeedDragonling, UnitySingleton<BoostsManager>.Instance.IsBoostTypeUnlocked(BoostType.FeedDragonling));
        }
    }

    public class PopupInfoItemView : MonoBehaviour
    {
        private const string _lockLogoName = "Lock";

        [SerializeField]
        private UILabel _description;
        [SerializeField]
        private UISprite _logo;

        /// <summary>
        /// The logo and text are set first so that SetLock, which runs last, can replace the icon
        /// and grey the text.
        /// </summary>
        public void Initialize(BoostType type, bool isOpen)
        {
            UpdateLogo(type);
            UpdateDescription(type);
            if (!isOpen)
            {
                SetLock();
            }
        }

        private void UpdateLogo(BoostType type)
        {
            _logo.spriteName = Strings.GetBoostIconName(type);
        }

        private void UpdateDescription(BoostType type)
        {
            _description.text = Strings.GetBoostDescription(type);
        }

        private void SetLock()
        {
            // Only the icon changes; the description keeps the boost's text but is shown in grey.
            _logo.spriteName = _lockLogoName;
            _description.color = Color.grey;
        }
    }
}
