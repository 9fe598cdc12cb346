using Assets.Scripts.Server.Store.Discounts;

namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// An item purchase that a discount can apply to: a currency pack, which then gives Discount
    /// percent more items, or a boost pack, whose price the discount lowers.
    /// </summary>
    public class ItemDiscountPurchase : ItemPurchase
    {
        private Discount _discount;

        public ItemDiscountPurchase()
        {
        }

        /// <summary>
        /// A copy of the purchase, without discount.
        /// </summary>
        public ItemDiscountPurchase(ItemPurchase purchase)
        {
            Type = purchase.Type;
            Name = purchase.Name;
            ProductId = purchase.ProductId;
            Price = purchase.Price;
            OpensOnLevel = purchase.OpensOnLevel;
            SpecificType = purchase.SpecificType;
            Value = purchase.Value;
        }

        /// <summary>
        /// Percent of the discount applied, whether or not its time runs; 0 without one.
        /// </summary>
        public int Discount
        {
            get { return _discount != null ? _discount.Value : 0; }
        }

        /// <summary>
        /// True while an applied discount's time runs.
        /// </summary>
        public bool IsDiscountAvailable
        {
            get { return _discount != null && _discount.IsDiscountAvailable; }
        }

        /// <summary>
        /// The items the purchase gives: Value plus Discount percent of it while a discount runs,
        /// otherwise Value plus the pack's free items. A pack of 250 at 15% gives 287.
        /// </summary>
        public int TotalValue
        {
            get
            {
                var freeItems = IsDiscountAvailable
                    ? (int) (Value * Discount / 100.0f)
                    : FreeItemsPurchaseHelper.GetFreeItemsAmount(Type);
                return Value + freeItems;
            }
        }

        internal void ApplyDiscount(Discount discount)
        {
            _discount = discount;
        }
    }
}
