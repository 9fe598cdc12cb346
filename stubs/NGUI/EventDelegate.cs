// Stand-in for NGUI's EventDelegate: a callback kept in a list of an NGUI component (a button's
// onClick, a tween's onFinished) and run when that component's event happens.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    /// <summary>
    /// Runs the callback, if there is one.
    /// </summary>
    public bool Execute()
    {
        if (_callback == null)
        {
            return false;
        }
        _callback();
        return true;
    }

    internal bool Calls(Callback call) { return _callback != null && _callback.Equals(call); }

    /// <summary>
    /// Adds the callback to the list unless the list holds it already; returns its delegate.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate item in list)
        {
            if (item != null && item.Calls(callback))
            {
                return item;
            }
        }
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>
    /// Takes the callback out of the list; true when it was there.
    /// </summary>
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list != null && list.RemoveAll(item => item != null && item.Calls(callback)) > 0;
    }

    /// <summary>
    /// Runs every callback of the list in order. A callback may change the list while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate item in list.ToArray())
        {
            if (item != null)
            {
                item.Execute();
            }
        }
    }
}
