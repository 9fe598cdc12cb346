using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents
{
    /// <summary>
    /// An analytics event as the platform handler's MDLogEvent takes it: its type names the event,
    /// and its parameters go to the analytics services as strings under the MD keys of
    /// PlatformServicesConstants.
    /// </summary>
    public abstract class AppEvent
    {
        public AnanyticEventType Type { get; protected set; }

        /// <summary>
        /// The event's parameters, keyed as the analytics services name them.
        /// </summary>
        public abstract Dictionary<string, string> GetCustomParameters();
    }
}
