using System;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Event data that is only a text. Listeners compare Info with the event texts, so the text is
    /// the key of the event.
    /// </summary>
    public class EventArgsSimple : EventArgs
    {
        public string Info { get; set; }
    }
}
