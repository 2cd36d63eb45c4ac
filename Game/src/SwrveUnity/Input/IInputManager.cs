/*
 * Puts mouse-button up/down queries and the pointer position behind an interface, so the input
 * source can be swapped.
 */
using UnityEngine;
using SwrveUnity;

namespace SwrveUnity.Input {
    public interface IInputManager {
        bool GetMouseButtonUp (int buttonId);

        bool GetMouseButtonDown (int buttonId);

        Vector3 GetMousePosition ();
    }
}
