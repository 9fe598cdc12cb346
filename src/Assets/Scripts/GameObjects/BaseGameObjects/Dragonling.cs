using System.Globalization;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Hatchling that eats gems of its colour; its label shows the food it still needs. Each
    /// damage is one bite, and the last bite feeds it: it scores and goes. Prisoners and lost
    /// dragonlings use the same piece with no food, so their first damage collects them.
    /// </summary>
    public class Dragonling : BaseGameObject
    {
        private int _foodLeft;

        public int FoodLeft
        {
            get
            {
                return _foodLeft;
            }
            set
            {
                _foodLeft = value;
                Text = _foodLeft > 0 ? _foodLeft.ToString(NumberFormatInfo.InvariantInfo) : string.Empty;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            IsTracked = true;
            IsObstacle = false;
        }

        public override void Initialize(object info)
        {
            // The level gives a hatchling its food as an int; other dragonlings get none.
            FoodLeft = info is int ? (int)info : 0;
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            FoodLeft--;

            if (FoodLeft > 0)
            {
                OnChanged("Game Object Damage processing completed");
            }
            else
            {
                StartCoroutine(ShowScoresAndDestroy());
            }
        }
    }
}
