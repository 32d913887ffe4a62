/// <summary>
/// State of one controller button for the current frame: Down and Up only in the frame of the
/// change, Pressed for the whole hold.
/// </summary>
[System.Serializable]
public struct ControllerButton
{
    public bool Up;
    public bool Down;
    public bool Pressed;
}
