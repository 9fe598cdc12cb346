// Stand-in for a local notifications plugin as a device without notifications answers: each
// notification asked for is logged and kept in the schedule until cancelled, and none is ever
// shown.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>
    /// A notification in the schedule.
    /// </summary>
    public class StandInNotification
    {
        public int Id;
        public long DelaySeconds;
        public string Title;
        public string Message;
    }

    private static readonly List<StandInNotification> _scheduled = new List<StandInNotification>();

    /// <summary>
    /// Schedules a notification delaySeconds from now, in place of one with the same id.
    /// </summary>
    public static void SendNotification(int id, long delaySeconds, string title, string message)
    {
        CancelNotification(id);
        _scheduled.Add(new StandInNotification { Id = id, DelaySeconds = delaySeconds, Title = title, Message = message });
        Debug.Log("LocalNotification: " + id + " in " + delaySeconds + " s: " + title + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        _scheduled.RemoveAll(notification => notification.Id == id);
    }

    public static void ClearNotifications()
    {
        _scheduled.Clear();
        Debug.Log("LocalNotification: all cancelled");
    }

    #region stand-in

    /// <summary>
    /// The notifications scheduled and not cancelled, in the order asked.
    /// </summary>
    public static IList<StandInNotification> StandInScheduled { get { return _scheduled; } }

    public static void StandInReset()
    {
        _scheduled.Clear();
    }

    #endregion
}
