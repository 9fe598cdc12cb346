namespace Assets.Scripts.Server.Store.Discounts
{
    /// <summary>
    /// A price cut or bonus of Value percent that runs for DiscountTime.
    /// </summary>
    internal class Discount
    {
        public Discount(DiscountType type, int value, TimeInterval discountTime)
        {
            Type = type;
            Value = value;
            DiscountTime = discountTime;
        }

        public DiscountType Type { get; private set; }

        /// <summary>
        /// Percent, for example 25.
        /// </summary>
        public int Value { get; private set; }

        public TimeInterval DiscountTime { get; private set; }

        /// <summary>
        /// True while the discount's time runs.
        /// </summary>
        public bool IsDiscountAvailable
        {
            get { return DiscountTime.IsActual; }
        }
    }
}
