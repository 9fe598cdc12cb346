/*
 * Declares help-desk calls: opening FAQs or a conversation, reading conversation state and
 * new-conversation count, and setting metadata.
 */
namespace Assets.Scripts.HelpShift.Interface
{
    internal interface IHelpShift
    {
        void ShowFAQs();
        void ShowConversation();
        void SendRegistrationInFB();

        bool GetStateConversation();
        int GetCountNewConversation();

        void SetMetadata();
    }
}
