/*
 * Declares a variadic callback, the contracts for pausing and resuming a game, and a struct that
 * snapshots one finger's touch.
 */
using UnityEngine;

/// <summary>
/// Arguments arrive as one object array, so receivers must cast each entry.
/// </summary>
public delegate void GenericCallback(params object[] list);

public interface IGame
{
    void pauseGame();

    void resumeGame();
}

public interface IGameController
{
    IGame getGame();
}

internal struct TouchInfo
{
    public Vector2 position;
    public Vector2 downPosition;
    public Vector2 deltaPosition;
    public bool down;
    public bool pressed;
    public bool up;
    public bool active;
    public bool handled;
    public int fingerId;
}
