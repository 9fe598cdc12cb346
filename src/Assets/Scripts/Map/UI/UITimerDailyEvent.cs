using Assets.Scripts.GUI.Popups.Shop;

namespace Assets.Scripts.Map.UI
{
    /// <summary>
    /// The map's daily event button timer: the time left of the daily event, counted as a sale's
    /// time is.
    /// </summary>
    public class UITimerDailyEvent : SaleTimerView
    {
    }
}
