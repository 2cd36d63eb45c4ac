using UnityEngine;
using SwrveUnity.Messaging;

namespace SwrveUnity.Messaging {
    /// <summary>
    /// An interface for classes that animate messages.
    ///
    /// Optional interface you can create a class that implements this and attach it to a message
    /// so you can customize the message with animations.
    /// </summary>
    public interface ISwrveMessageAnimator {
        /// <summary>
        /// Called on start up allowing the animator to set the start position of the message.
        /// </summary>
        /// <param name="format">The format that the animation will affect.</param>
        void InitMessage (SwrveMessageFormat format);

        /// <summary>
        /// Called in the update() method of the message to animate its position.
        /// </summary>
        /// <param name="format">The format that the animation will affect.</param>
        void AnimateMessage (SwrveMessageFormat format);

        /// <summary>
        /// Called in the update() method of the message to animate a button on the message.
        /// </summary>
        /// <param name="button">The button object that will be animated.</param>
        void AnimateButton (SwrveButton button);

        /// <summary>
        /// Called when the a button is pressed. The animator should override this to customize behaviour like triggered an animation.
        /// </summary>
        /// <param name="button">The button object that was pressed.</param>
        void AnimateButtonPressed (SwrveButton button);

        /// <summary>
        /// Will return true if the message is no longer being animated.
        /// </summary>
        /// <param name="format">The format being animated.</param>
        /// <returns>True if the message is no longer being animated</returns>
        bool IsMessageDismissed (SwrveMessageFormat format);
    }
}
