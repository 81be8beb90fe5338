/// <summary>
/// Delegate carrying one bool state; handlers receive it and return nothing.
/// </summary>
public delegate void stencilTimeDelegate (bool state);
