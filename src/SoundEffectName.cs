/// <summary>
/// Sound effects of the account and firmware screens; each value is the index of its clip in the
/// audio player's clip container.
/// </summary>
public enum SoundEffectName
{
    TRANSITION,
    MISC,
    WARNING,
    LOGIN
}
