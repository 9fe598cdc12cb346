/*
 * Discount kinds; Undefined is zero, so it is the default value.
 */
using UnityEngine;

namespace Assets.Scripts.Server.Store.Discounts
{
    internal enum DiscountType
    {
        Undefined,
        Sales,
        HolidayDeal,
        EasterDeal
    }
}
