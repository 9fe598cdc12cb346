/*
 * Deal widget for one boost: it shows itself, writes the amount with Helper.ToCommaString and sets
 * the icon sprite named for the boost type.
 */
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.Shared;



using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop.Deals.Offers
{
    internal class BoostOffer : BaseOffer
    {
        [SerializeField]
        private UILabel _amountLabel;

        [SerializeField]
        private UISprite _boostIcon;

        public void Initialize(BoostType boostType, int value)
        {
            base.Initialize(value);

            _amountLabel.text = Helper.ToCommaString(value);
            _boostIcon.spriteName = Strings.GetBoostIconName(boostType);
        }
        
    }
}
