using Assets.Scripts.GameObjects.BaseGameObjects;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Event data of the board: the event text, as in EventArgsSimple, and the piece the event is
    /// about, which is null for events of the whole board.
    /// </summary>
    public class BaseGameObjectEventArgs : EventArgsSimple
    {
        public BaseGameObject GemObjectSender { get; set; }
    }
}
