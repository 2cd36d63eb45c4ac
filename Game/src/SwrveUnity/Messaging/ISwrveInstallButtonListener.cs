/*
 * Defines a callback that is invoked with an app store URL when an install button acts.
 */
using UnityEngine;

namespace SwrveUnity.Messaging
{
    public interface ISwrveInstallButtonListener
    {
        bool OnAction(string appStoreUrl);    // Must return true if the action should continue
    }
}
