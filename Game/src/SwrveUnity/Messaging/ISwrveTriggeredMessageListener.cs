/*
 * Defines the callback contract for learning that a message was triggered and for dismissing
 * whichever message is currently shown.
 */
using SwrveUnity.REST;
using SwrveUnity.Helpers;
using UnityEngine;

namespace SwrveUnity.Messaging {
    /// <summary>
    /// An interface for classes that want to be told when a message has been triggered.
    /// </summary>
    public interface ISwrveTriggeredMessageListener {
        void OnMessageTriggered (SwrveMessage message);

        void DismissCurrentMessage ();
    }
}
