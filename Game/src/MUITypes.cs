/// <summary>
/// Declares the UI callback delegates, each of which receives the MUIElement involved, plus enums
/// for UI event kinds, list layout direction and sound choice.
/// </summary>
public delegate void MUICallback(MUIElement element);

/// <summary>
/// These delegates share MUICallback's signature but are separate delegate types, so one cannot be
/// assigned to another without wrapping the method.
/// </summary>
public delegate void MUIDragBeginCallback(MUIElement element);

public delegate void MUIDragEndCallback(MUIElement element);

public delegate void MUIMouseDownCallback(MUIElement element);

public delegate void MUIMouseHoldCallback(MUIElement element);

public delegate void MUIMouseLeaveCallback(MUIElement element);

public delegate void MUIMouseOverCallback(MUIElement element);

public delegate void MUIMouseUpCallback(MUIElement element);

public enum MUIEvent
{
    Click,
    DoubleClick,
    MouseDown,
    MouseUp,
    MouseOver,
    NewMouseOver,
    MouseLeave,
    ScrollDown,
    ScrollUp,
    DragBegin,
    DragEnd,
    PressAndHold
}

public enum MUISoundType
{
    Default,
    Quiet,
    Custom,
    SoundEvent
}
