/// <summary>
/// The easing curves that Interpo.FracToMode applies to a fraction from zero to one.
/// </summary>
public enum InterpMode
{
    LINEAR,
    FAST_SLOW,
    SLOW_FAST,
    SLOW_FAST_SLOW,
    FAST_SLOW_FAST
}
