/// <summary>
/// Kinds of message rows, passed to UIMessageList.DestroyItem to say which row goes.
/// </summary>
public class UIFriendMessageType
{
    public enum TypeListMessages
    {
        MessageAccept, MessageSend, MessageAward
    }
}
