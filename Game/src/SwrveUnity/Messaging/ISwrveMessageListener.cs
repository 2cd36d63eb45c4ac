using UnityEngine;

namespace SwrveUnity.Messaging {
    /// <summary>
    /// An interface for classes that want to receive events from a message.
    ///
    /// If you want to listen for events from a message implement this interface and attach it to a message.
    /// </summary>
    public interface ISwrveMessageListener {
        /// <summary>
        /// This method will be called once a message becomes available. You are responsible for showing the message by calling the showMessage() method in the format instance.
        /// </summary>
        /// <param name="format">The SwrveMessageFormat instance that will be shown.</param>
        void OnShow (SwrveMessageFormat format);

        /// <summary>
        /// This method will be called just before a message is displayed but cannot be dismissed anymore.
        /// </summary>
        /// <param name="format">The SwrveMessageFormat instance that will be shown.</param>
        void OnShowing (SwrveMessageFormat format);

        /// <summary>
        /// This method will be called once a message has been removed and is no longer being displayed.
        /// </summary>
        /// <param name="format">The SwrveMessageFormat instance that was dismissed.</param>
        void OnDismiss (SwrveMessageFormat format);
    }
}
