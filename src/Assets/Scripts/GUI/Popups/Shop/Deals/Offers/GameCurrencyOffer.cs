/*
 * Deal widget for gems or coins that shows itself and writes the amount through
 * Helper.ToCommaString.
 */
using Assets.Scripts.Shared;



using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop.Deals.Offers
{
    internal class GameCurrencyOffer : BaseOffer
    {
        [SerializeField]
        private UILabel _amountLabel;

        public override void Initialize(int value)
        {
            base.Initialize(value);

            _amountLabel.text = Helper.ToCommaString(value);
        }
    }
}
