/// <summary>
/// Callback signatures for pointer input, keyboard commit or visibility, and value changes; pointer
/// data passes by ref.
/// </summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public delegate void EZKeyboardVisibleDelegate(bool isVisible);

public delegate void EZValueChangedDelegate(IUIObject obj);
