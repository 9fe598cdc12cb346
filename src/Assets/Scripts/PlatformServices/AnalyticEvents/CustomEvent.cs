using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents
{
    /// <summary>
    /// An event that carries only its type, such as the app launch or a hidden treasure found.
    /// </summary>
    public class CustomEvent : ConcreteEvent
    {
        public CustomEvent(AnanyticEventType type)
        {
            Type = type;

            FormJsonParametersList();
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            return new Dictionary<string, string>();
        }
    }
}
