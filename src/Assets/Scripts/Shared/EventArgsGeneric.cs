using System;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Event data made of a text and the object the event is about. Info is the key of the event,
    /// as in EventArgsSimple; SomeObject may be null.
    /// </summary>
    public class EventArgsGeneric<T> : EventArgs
    {
        public string Info { get; set; }

        public T SomeObject { get; set; }
    }
}
