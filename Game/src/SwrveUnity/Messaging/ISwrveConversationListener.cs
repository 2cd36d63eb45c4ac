/*
 * Defines callbacks that are notified when a conversation is shown and when it is dismissed.
 */
namespace SwrveUnity.Messaging
{
    /// <summary>
    /// This interface is for receiving conversation delegates
    /// </summary>
    public interface ISwrveConversationListener
    {
        void OnShow();
        void OnDismiss();
    }
}
