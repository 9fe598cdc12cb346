/*
 * Lists notification kinds; EnergyRefill is zero and Undefined comes last.
 */
namespace Assets.Scripts.Notifications
{
    public enum NotificationType
    {
        EnergyRefill,
        HaveNotPlayFewDays,
        PackagedDeal,
        DailyEvent,
        Undefined
    }
}
