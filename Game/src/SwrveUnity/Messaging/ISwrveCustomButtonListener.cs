/*
 * Defines a callback that receives the action string of a custom button.
 */
using UnityEngine;

namespace SwrveUnity.Messaging
{
    public interface ISwrveCustomButtonListener
    {
        void OnAction(string customAction);
    }
}
